// Stand-in of android.view.Window: an activity's window keeps its flags (secure, translucent
// status, system bar backgrounds), its status bar colour and its decor view's system UI flags.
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

        /// <summary>The window's flags (window.Attributes.Flags on a device).</summary>
        public WindowManagerFlags Flags { get; private set; }

        public Color StatusBarColor { get; private set; }

        public void SetStatusBarColor(Color color) => StatusBarColor = color;

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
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
