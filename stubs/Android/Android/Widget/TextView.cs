// Stand-in of android.widget.TextView: one line of text, measured and drawn with its TextPaint
// (14 sp by default, as Android's).
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class TextView : View
    {
        readonly TextPaint paint = new TextPaint(PaintFlags.AntiAlias);

        public TextView(Android.Content.Context context) : base(context)
        {
            paint.TextSize = TypedValue.ApplyDimension(ComplexUnitType.Sp, 14, Resources.DisplayMetrics);
        }

        public GravityFlags Gravity { get; set; }

        public string Text { get; set; }

        public float TextSize => paint.TextSize;

        public Typeface Typeface
        {
            get => paint.Typeface;
            set => paint.SetTypeface(value);
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            paint.TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
            RequestLayout();
            Invalidate();
        }

        public void SetTextColor(Color color)
        {
            paint.Color = color;
            Invalidate();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var metrics = paint.GetFontMetrics();
            // Android's TextView adds its padding and wraps long text, but this stub measures the
            // text as one unpadded line.
            SetMeasuredDimension(Resolve((int)System.Math.Ceiling(paint.MeasureText(Text)), widthMeasureSpec), Resolve((int)System.Math.Ceiling(metrics.Bottom - metrics.Top), heightMeasureSpec));
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (string.IsNullOrEmpty(Text))
                return;
            var metrics = paint.GetFontMetrics();
            float lineHeight = metrics.Bottom - metrics.Top;
            // Horizontal gravity is ignored here and the text always starts at x 0, unlike
            // Android's TextView.
            float top = ((int)Gravity & 0x70) switch
            {
                (int)GravityFlags.CenterVertical => (Height - lineHeight) / 2,
                80 => Height - lineHeight,
                _ => 0,
            };
            canvas.DrawText(Text, 0, top - metrics.Top, paint);
        }

        // As View.resolveSize: the wanted size within what the spec allows.
        static int Resolve(int size, int measureSpec)
        {
            int specSize = MeasureSpec.GetSize(measureSpec);
            switch (MeasureSpec.GetMode(measureSpec))
            {
                case MeasureSpecMode.Exactly: return specSize;
                case MeasureSpecMode.AtMost: return System.Math.Min(size, specSize);
                default: return size;
            }
        }
    }
}
