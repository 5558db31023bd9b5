// Stand-in of android.util.DisplayMetrics: the phone screen's density, from the stand-in setting
// `density` (MYPOWER_DENSITY; by default 2, a 320 dpi screen); fonts are at their normal scale.
namespace Android.Util
{
    public partial class DisplayMetrics : Java.Lang.Object
    {
        public DisplayMetrics()
        {
            Density = float.Parse(StandIn.Settings.Get("density", "2"), System.Globalization.CultureInfo.InvariantCulture);
            ScaledDensity = Density;
            Xdpi = 160 * Density;
        }

        public float Density { get; set; }

        public float ScaledDensity { get; set; }

        public float Xdpi { get; set; }
    }
}
