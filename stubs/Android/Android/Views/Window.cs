// Stand-in of android.view.Window: an activity's window keeps its status bar colour and its decor
// view's system UI flags. Its window flags (secure, translucent status, system bar backgrounds)
// change nothing that the phone's text screen shows.
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public partial class Window : Java.Lang.Object
    {
        public Window(Context context)
        {
            DecorView = new View(context);
        }

        public View DecorView { get; }

        public Color StatusBarColor { get; private set; }

        public void SetStatusBarColor(Color color) => StatusBarColor = color;

        public void AddFlags(WindowManagerFlags flags)
        {
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
        }

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
        {
        }
    }

    [System.Flags]
    public enum WindowManagerFlags
    {
        Secure = 0x2000,
        TranslucentStatus = 0x4000000,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000),
    }

    [System.Flags]
    public enum StatusBarVisibility { }

    [System.Flags]
    public enum SystemUiFlags { Visible = 0, LightStatusBar = 0x2000 }
}
