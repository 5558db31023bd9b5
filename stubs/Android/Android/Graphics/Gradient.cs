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
        public Shader Shader { get; private set; }

        public Shader SetShader(Shader shader) => Shader = shader;
    }

    public partial class Shader : Java.Lang.Object
    {
        public enum TileMode { Mirror = 2 }
    }

    public partial class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
        {
            X0 = x0; Y0 = y0; X1 = x1; Y1 = y1;
            Colors = colors;
            Positions = positions;
            Tile = tile;
        }

        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
            : this(x0, y0, x1, y1, new[] { color0.ToArgb(), color1.ToArgb() }, null, tile)
        {
        }

        public float X0 { get; }
        public float Y0 { get; }
        public float X1 { get; }
        public float Y1 { get; }
        public int[] Colors { get; }
        public float[] Positions { get; }
        public TileMode Tile { get; }
    }
}
