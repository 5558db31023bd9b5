// Stand-in of android.graphics.drawable.Drawable (something that can be drawn, like a view's
// background); 003 only imports its namespace.
namespace Android.Graphics.Drawables
{
    public partial class Drawable : Java.Lang.Object
    {
    }
}
