/*
 * Paints a GradientLayout's colors as a linear gradient behind its children. OnElementChanged
 * copies the colors and Mode from the element on first attach. DispatchDraw turns those cached
 * values into an Android LinearGradient whose direction follows Mode, fills the canvas with it,
 * and then lets the base class draw the children on top.
 */
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using MyPower.Renderers;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;


[assembly: ExportRenderer(typeof(GradientLayout), typeof(MyProject.Droid.Renderers.GradientLayoutRenderer))]
namespace MyProject.Droid.Renderers
{
	public class GradientLayoutRenderer : VisualElementRenderer<StackLayout>
	{
		/// <summary>
		/// Set only in OnElementChanged; DispatchDraw reads Colors.Length, so this must be set
		/// before the first draw.
		/// </summary>
		Xamarin.Forms.Color[] Colors { get; set; }
		GradientColorStackMode Mode { get; set; }

		public GradientLayoutRenderer(Context ctx) : base(ctx)
		{

		}

		protected override void DispatchDraw(Android.Graphics.Canvas canvas)
		{
			// Converts each Xamarin.Forms color to the packed ARGB int that LinearGradient takes.
			// Android's multi-color LinearGradient needs at least two colors.
			int[] androidColors = new int[Colors.Length];
			for (int i = 0, length = Colors.Length; i < length; i++)
				androidColors[i] = Colors[i].ToAndroid().ToArgb();

			LinearGradient gradient;
			// Each gradient runs from (x0, y0) to (x1, y1) in pixels. For example, ToLeft goes
			// from (Width, 0) to (0, 0), so the first color sits at the right edge. The endpoints
			// lie on the view's edges, so Mirror tiling does not show inside the view.
			switch (Mode)
			{
				case GradientColorStackMode.ToLeft:
					gradient = new LinearGradient(
						Width, 0, 0, 0,
						androidColors,
						null,
						Shader.TileMode.Mirror);
					break;
				case GradientColorStackMode.ToTop:
					gradient = new LinearGradient(
						0, Height, 0, 0,
						androidColors,
						null,
						Shader.TileMode.Mirror);
					break;
				case GradientColorStackMode.ToBottom:
					gradient = new LinearGradient(
						0, 0, 0, Height,
						androidColors,
						null,
						Shader.TileMode.Mirror);
					break;
				case GradientColorStackMode.ToTopLeft:
					gradient = new LinearGradient(
						Width, Height, 0, 0,
						androidColors,
						null,
						Shader.TileMode.Mirror);
					break;
				case GradientColorStackMode.ToBottomLeft:
					gradient = new LinearGradient(
						Width, 0, 0, Height,
						androidColors,
						null,
						Shader.TileMode.Mirror);
					break;
				case GradientColorStackMode.ToTopRight:
					gradient = new LinearGradient(
						0, Height, Width, 0,
						androidColors,
						null,
						Shader.TileMode.Mirror);
					break;
				case GradientColorStackMode.ToBottomRight:
					gradient = new LinearGradient(
						0, 0, Width, Height,
						androidColors,
						null,
						Shader.TileMode.Mirror);
					break;
				// ToRight, like any unlisted mode, runs left to right.
				default:
					gradient = new LinearGradient(
						0, 0, Width, 0,
						androidColors,
						null,
						Shader.TileMode.Mirror);
					break;
			}

			// A null positions array spreads the colors evenly along the line. Dither smooths the
			// banding between colors.
			var paint = new Paint
			{
				Dither = true,
			};
			paint.SetShader(gradient);
			canvas.DrawPaint(paint);

			// The gradient is painted first, so the base call draws the children over it.
			base.DispatchDraw(canvas);
		}

		protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
		{
			base.OnElementChanged(e);
			// Only the first attach copies values; later changes to the element are not picked up
			// here.
			if (e.OldElement != null || Element == null)
				return;

			var gradient = e.NewElement as GradientLayout;
			if (gradient != null)
			{
				Colors = gradient.GetColors();
				Mode = gradient.Mode;
			}
		}
	}
}
