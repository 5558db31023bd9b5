using System.Linq;
using Xamarin.Forms;

namespace MyPower.Renderers
{
    /// <summary>A stack layout painted with a gradient of its colours; the Android renderer draws it.</summary>
    public class GradientLayout : StackLayout
    {
        /// <summary>The gradient's colours, comma-separated hex values.</summary>
        public string ColorsList { get; set; }

        public GradientColorStackMode Mode { get; set; }

        public Color[] GetColors() => ColorsList.Split(',').Select(c => Color.FromHex(c.Trim())).ToArray();
    }
}
