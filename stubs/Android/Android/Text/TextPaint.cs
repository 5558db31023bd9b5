// Stand-in of android.text.TextPaint: the Paint a TextView measures and draws its text with.
using Android.Graphics;

namespace Android.Text
{
    public partial class TextPaint : Paint
    {
        public TextPaint(PaintFlags flags) : base(flags)
        {
        }
    }
}
