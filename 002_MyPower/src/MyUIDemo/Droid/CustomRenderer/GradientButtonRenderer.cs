/*
 * Paints a GradientButton with a two-color linear gradient from StartColor to EndColor. The
 * gradient runs across Width when GradientColorOrientation is Horizontal and down Height when it
 * is Vertical. It fills the canvas, then draws the normal button content on top.
 */
using ButtonEffects;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using Xamarin.Forms;
using Android.Graphics.Drawables;

[assembly: ExportRenderer(typeof(GradientButton), typeof(MyUIDemo.Droid.CustomRenderer.GradientButtonRenderer))]
namespace MyUIDemo.Droid.CustomRenderer
{
    public class GradientButtonRenderer : Xamarin.Forms.Platform.Android.ButtonRenderer
    {
        public GradientButtonRenderer(Context context) : base(context)
        {
        }

        protected override void DispatchDraw(Android.Graphics.Canvas canvas)
        {
            LinearGradient linearGradient = null;
            if (((GradientButton)Element).GradientColorOrientation == GradientButton.GradientOrientation.Horizontal)
            {
                linearGradient = new LinearGradient(0, 0, Width, 0, ((GradientButton)Element).StartColor.ToAndroid(), ((GradientButton)Element).EndColor.ToAndroid(), Shader.TileMode.Mirror);
            }
            if (((GradientButton)Element).GradientColorOrientation == GradientButton.GradientOrientation.Vertical)
            {
                linearGradient = new LinearGradient(0, 0, 0, Height, ((GradientButton)Element).StartColor.ToAndroid(), ((GradientButton)Element).EndColor.ToAndroid(), Shader.TileMode.Mirror);
            }
            var paint = new Paint()
            {
                Dither = true,
            };
            paint.SetShader(linearGradient);
            canvas.DrawPaint(paint);
            // Drawn after the gradient fill, so the button's text and content appear above the
            // background.
            base.DispatchDraw(canvas);

        }
    }
}
