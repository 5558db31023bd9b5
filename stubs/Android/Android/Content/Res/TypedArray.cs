// Stand-in of android.content.res.TypedArray: the values of a list of attributes, as written in
// the resources ("true", "7", "16sp", "#FF888888", "@array/days"), converted when read.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Android.Util;

namespace Android.Content.Res
{
    public partial class TypedArray : Java.Lang.Object
    {
        static readonly Regex Dimension = new Regex(@"^\s*(-?\d+(?:\.\d+)?)\s*(px|dip|dp|sp|pt|in|mm)\s*$");
        readonly Resources resources;
        readonly string[] attrs;
        readonly string[] values;

        internal TypedArray(Resources resources, string[] attrs, string[] values)
        {
            this.resources = resources;
            this.attrs = attrs;
            this.values = values;
        }

        public int Length() => values.Length;

        public bool GetBoolean(int index, bool defValue) => values[index] == null ? defValue : bool.Parse(values[index]);

        public int GetInt(int index, int defValue)
        {
            var v = values[index];
            if (v == null)
                return defValue;
            if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n))
                return n;
            if (v.StartsWith("0x"))
                return int.Parse(v.Substring(2), NumberStyles.HexNumber);
            return resources.AttributeValue(attrs[index], v);
        }

        public int GetDimensionPixelSize(int index, int defValue)
        {
            if (values[index] == null)
                return defValue;
            var m = Dimension.Match(values[index]);
            if (!m.Success)
                throw new FormatException($"'{values[index]}' is no dimension");
            var unit = m.Groups[2].Value switch
            {
                "px" => ComplexUnitType.Px, "sp" => ComplexUnitType.Sp, "pt" => ComplexUnitType.Pt,
                "in" => ComplexUnitType.In, "mm" => ComplexUnitType.Mm, _ => ComplexUnitType.Dip,
            };
            float px = TypedValue.ApplyDimension(unit, float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), resources.DisplayMetrics);
            // As Android: rounded, but a non-zero size is at least one pixel.
            int size = (int)(px + (px >= 0 ? 0.5f : -0.5f));
            return size != 0 || px == 0 ? size : Math.Sign(px);
        }

        public ColorStateList GetColorStateList(int index)
        {
            var v = values[index];
            if (v == null)
                return null;
            // Only #RRGGBB and #AARRGGBB are read right; Android also accepts #RGB, #ARGB and
            // @color references, which this misreads or throws on.
            uint argb = Convert.ToUInt32(v.TrimStart('#'), 16);
            return new ColorStateList((int)(v.Length == 7 ? argb | 0xFF000000 : argb));
        }

        public string GetString(int index) => values[index];

        public int GetResourceId(int index, int defValue)
        {
            int id = resources.Reference(values[index]);
            return id != 0 ? id : defValue;
        }

        // Nothing is pooled here.
        public void Recycle()
        {
        }
    }
}
