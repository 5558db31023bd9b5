// Stand-in of android.graphics.Paint (with PaintFlags, Typeface and the DrawFilter types): colour and text settings, with text measuring and
// font metrics. No font files are here: the metrics are those of Android's default face (Roboto)
// and every glyph advances 0.6 em, as in a monospaced face.
using System;

namespace Android.Graphics
{
    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        Dither = 4,
        LinearText = 64,
        SubpixelText = 128,
    }

    public partial class Typeface : Java.Lang.Object
    {
    }

    public partial class DrawFilter : Java.Lang.Object
    {
    }

    public partial class PaintFlagsDrawFilter : DrawFilter
    {
        // It only changes anti-aliasing flags, which a recorded frame doesn't show.
        public PaintFlagsDrawFilter(PaintFlags clearBits, PaintFlags setBits)
        {
        }
    }

    public partial class Paint : Java.Lang.Object
    {
        Typeface typeface;

        public Paint(PaintFlags flags)
        {
            AntiAlias = flags.HasFlag(PaintFlags.AntiAlias);
            SubpixelText = flags.HasFlag(PaintFlags.SubpixelText);
        }

        public enum Style
        {
            Fill = 0,
            Stroke = 1,
        }

        public enum Align
        {
            Left = 0,
            Center = 1,
            Right = 2,
        }

        public partial class FontMetrics : Java.Lang.Object
        {
            public float Top;
            public float Bottom;
        }

        public Color Color { get; set; } = new Color(unchecked((int)0xFF000000));

        public bool AntiAlias { get; set; }

        public bool SubpixelText { get; set; }

        /// <summary>Text size in px (Android's default is 12).</summary>
        public float TextSize { get; set; } = 12f;

        public Align TextAlign { get; set; } = Align.Left;

        public Typeface Typeface => typeface;

        public Typeface SetTypeface(Typeface typeface)
        {
            this.typeface = typeface;
            return typeface;
        }

        // Fill or stroke changes no bounds of what a recorded frame keeps.
        public void SetStyle(Style style)
        {
        }

        public FontMetrics GetFontMetrics() => new FontMetrics
        {
            Top = -1.056f * TextSize,
            Bottom = 0.271f * TextSize,
        };

        public float MeasureText(string text) => string.IsNullOrEmpty(text) ? 0f : 0.6f * TextSize * text.Length;
    }
}
