using Xamarin.Forms;

namespace ButtonEffects
{
    /// <summary>A button filled with a two-colour gradient; the Android renderer draws it.</summary>
    public class GradientButton : Button
    {
        public enum GradientOrientation { Horizontal, Vertical }

        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        public GradientOrientation GradientColorOrientation { get; set; }
    }
}
