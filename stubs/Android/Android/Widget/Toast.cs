// Stand-in of android.widget.Toast: a toast shows its text on the phone's screen.
using Android.Content;

namespace Android.Widget
{
    public partial class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => StandIn.Settings.Show(text);
    }

    public enum ToastLength { Short = 0, Long = 1 }
}
