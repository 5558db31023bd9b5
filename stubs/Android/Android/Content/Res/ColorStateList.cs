// Stand-in of android.content.res.ColorStateList: a colour resource with one colour for every state.
namespace Android.Content.Res
{
    public partial class ColorStateList : Java.Lang.Object
    {
        internal ColorStateList(int color)
        {
            DefaultColor = color;
        }

        public int DefaultColor { get; }
    }
}
