// Stand-in of android.graphics (the part that 002's renderers and status bar use): Color, and the
// gradient paint a renderer fills its canvas with.
using System;
using System.Globalization;

namespace Android.Graphics
{
    public partial struct Color
    {
        public static Color Green => new Color(unchecked((int)0xFF008000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public int ToArgb() => argb;

        public static explicit operator int(Color color) => color.argb;

        /// <summary>#RRGGBB or #AARRGGBB, as android.graphics.Color.parseColor reads them.</summary>
        public static Color ParseColor(string colorString)
        {
            if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
                return new Color(unchecked((int)(colorString.Length == 7 ? value | 0xFF000000 : value)));
            throw new ArgumentException("Unknown color");
        }
    }

    public partial class Canvas
    {
        /// <summary>Fills the whole clip with the paint.</summary>
        public void DrawPaint(Paint paint)
        {
            var clip = new Rect();
            if (GetClipBounds(clip)) DrawRect(clip, paint);
        }
    }

    public partial class Paint : Java.Lang.Object
    {
        public Paint() : this(0)
        {
        }

        public bool Dither { get; set; }

        // A recorded frame keeps what shows where, not how it is filled (see Canvas), so the shader is not kept.
        public Shader SetShader(Shader shader) => shader;
    }

    public partial class Shader : Java.Lang.Object
    {
        public enum TileMode { Mirror = 2 }
    }

    public partial class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
        {
        }

        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
        {
        }
    }
}
