// Stand-in of android.view.ViewConfiguration: Android's touch thresholds (touch slop 8 dp, fling
// velocities 50 and 8000 dp/s), in pixels of this screen.
namespace Android.Views
{
    public partial class ViewConfiguration : Java.Lang.Object
    {
        readonly float density;

        ViewConfiguration(float density)
        {
            this.density = density;
        }

        public static ViewConfiguration Get(Android.Content.Context context) => new ViewConfiguration(context.Resources.DisplayMetrics.Density);

        public int ScaledTouchSlop => (int)(8 * density + 0.5f);

        public int ScaledMinimumFlingVelocity => (int)(50 * density + 0.5f);

        public int ScaledMaximumFlingVelocity => (int)(8000 * density + 0.5f);
    }
}
