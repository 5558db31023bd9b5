using Xamarin.Forms;

namespace LabelEffects
{
    /// <summary>A label's shadow; the Android side is the effect "MyExams.LabelShadowEffect".</summary>
    public class ShadowEffect : RoutingEffect
    {
        public float Radius { get; set; }
        public float DistanceX { get; set; }
        public float DistanceY { get; set; }
        public Color Color { get; set; }

        public ShadowEffect() : base("MyExams.LabelShadowEffect")
        {
        }
    }
}
