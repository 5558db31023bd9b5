// Stand-in of android.widget: a toast shows its text on the phone's screen; a text view is the
// native view of a label.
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

    public partial class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context)
        {
        }
    }
}
