// Stand-in of android.graphics.Matrix: a 3x3 transform of points (with perspective), stored row by
// row as Android does: scaleX, skewX, transX, skewY, scaleY, transY, persp0, persp1, persp2.
using System;

namespace Android.Graphics
{
    public partial class Matrix : Java.Lang.Object
    {
        internal float[] Values = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

        public void Set(Matrix src) => Array.Copy(src.Values, Values, 9);

        public void PreTranslate(float dx, float dy) => Values = Multiply(Values, Translation(dx, dy));

        public void PostTranslate(float dx, float dy) => Values = Multiply(Translation(dx, dy), Values);

        public void PostConcat(Matrix other) => Values = Multiply(other.Values, Values);

        public bool Invert(Matrix inverse)
        {
            var m = Values;
            float a = m[4] * m[8] - m[5] * m[7], b = m[5] * m[6] - m[3] * m[8], c = m[3] * m[7] - m[4] * m[6];
            float det = m[0] * a + m[1] * b + m[2] * c;
            if (Math.Abs(det) < 1e-12f)
                return false;
            inverse.Values = new[]
            {
                a / det, (m[2] * m[7] - m[1] * m[8]) / det, (m[1] * m[5] - m[2] * m[4]) / det,
                b / det, (m[0] * m[8] - m[2] * m[6]) / det, (m[2] * m[3] - m[0] * m[5]) / det,
                c / det, (m[1] * m[6] - m[0] * m[7]) / det, (m[0] * m[4] - m[1] * m[3]) / det,
            };
            return true;
        }

        /// <summary>Maps the rect to the bounds of its mapped corners; true while it stays a rect.</summary>
        public bool MapRect(RectF rect) => MapRect(rect, rect);

        public bool MapRect(RectF dst, RectF src)
        {
            float l = float.MaxValue, t = float.MaxValue, r = float.MinValue, b = float.MinValue;
            foreach (var (x, y) in new[] { (src.Left, src.Top), (src.Right, src.Top), (src.Left, src.Bottom), (src.Right, src.Bottom) })
            {
                MapPoint(x, y, out var mx, out var my);
                l = Math.Min(l, mx); t = Math.Min(t, my); r = Math.Max(r, mx); b = Math.Max(b, my);
            }
            dst.Set(l, t, r, b);
            var m = Values;
            // Android also counts a 90-degree rotation (skew set, scale zero) as keeping rects;
            // here any skew gives false.
            return m[1] == 0 && m[3] == 0 && m[6] == 0 && m[7] == 0;
        }

        internal void MapPoint(float x, float y, out float mx, out float my)
        {
            var m = Values;
            float w = m[6] * x + m[7] * y + m[8];
            mx = (m[0] * x + m[1] * y + m[2]) / w;
            my = (m[3] * x + m[4] * y + m[5]) / w;
        }

        internal static float[] Translation(float dx, float dy) => new float[] { 1, 0, dx, 0, 1, dy, 0, 0, 1 };

        internal static float[] Multiply(float[] a, float[] b)
        {
            var r = new float[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    r[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
            return r;
        }
    }
}
