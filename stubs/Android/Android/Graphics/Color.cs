// Stand-in of android.graphics.Color: one ARGB colour.
namespace Android.Graphics
{
    public partial struct Color
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        /// <summary>The alpha byte (0 transparent, 255 opaque).</summary>
        public byte A => (byte)((uint)argb >> 24);
    }
}
