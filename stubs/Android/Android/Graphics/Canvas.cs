// Stand-in of android.graphics.Canvas that records what is drawn instead of rasterising it. It keeps
// Android's save stack (matrix, clip, layer alpha); each draw that shows (inside the clip, not
// wholly clipped out, not fully transparent) is added to Drawn in screen pixels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Graphics
{
    public partial class Canvas : Java.Lang.Object
    {
        sealed class State
        {
            public float[] Matrix;
            public RectF Clip;
            public List<RectF> ClippedOut;
            public float Alpha;

            public State Copy() => new State { Matrix = Matrix, Clip = Copy(Clip), ClippedOut = ClippedOut.ToList(), Alpha = Alpha };

            static RectF Copy(RectF r) { var c = new RectF(); c.Set(r); return c; }
        }

        /// <summary>One draw as it shows: its text (null for a rect or a line) and its anchor's x in screen px.</summary>
        public sealed record Drawing(string Text, float X);

        readonly Stack<State> saved = new Stack<State>();
        State state;

        internal Canvas(int width, int height)
        {
            Width = width;
            Height = height;
            var clip = new RectF();
            clip.Set(0, 0, width, height);
            state = new State { Matrix = new Matrix().Values, Clip = clip, ClippedOut = new List<RectF>(), Alpha = 1 };
        }

        /// <summary>What this canvas has drawn, in order.</summary>
        public List<Drawing> Drawn { get; } = new List<Drawing>();

        public int Width { get; }

        public int Height { get; }

        public DrawFilter DrawFilter { get; set; }

        public Matrix Matrix => new Matrix { Values = (float[])state.Matrix.Clone() };

        public int Save()
        {
            saved.Push(state.Copy());
            return saved.Count;
        }

        public int SaveLayerAlpha(float left, float top, float right, float bottom, int alpha)
        {
            // The bounds are ignored here, though in Android they also limit the layer.
            int count = Save();
            state.Alpha *= Math.Clamp(alpha, 0, 255) / 255f;
            return count;
        }

        public void Restore() => state = saved.Pop();

        public void RestoreToCount(int saveCount)
        {
            while (saved.Count >= saveCount && saved.Count > 0)
                Restore();
        }

        public bool GetClipBounds(Rect bounds)
        {
            var local = new RectF();
            var inverse = new Matrix();
            if (Matrix.Invert(inverse))
                inverse.MapRect(local, state.Clip);
            bounds.Set((int)Math.Floor(local.Left), (int)Math.Floor(local.Top), (int)Math.Ceiling(local.Right), (int)Math.Ceiling(local.Bottom));
            return local.Right > local.Left && local.Bottom > local.Top;
        }

        public bool ClipRect(Rect rect) => ClipRect(ToRectF(rect));

        public bool ClipRect(RectF rect)
        {
            // Under a rotation the clip becomes the screen bounds of the rotated rect; Android
            // clips to the rotated shape itself.
            var r = ToScreen(rect);
            var c = state.Clip;
            c.Set(Math.Max(c.Left, r.Left), Math.Max(c.Top, r.Top), Math.Min(c.Right, r.Right), Math.Min(c.Bottom, r.Bottom));
            return c.Right > c.Left && c.Bottom > c.Top;
        }

        public bool ClipRect(RectF rect, Region.Op op) => op == Region.Op.Difference ? ClipOutRect(rect) : ClipRect(rect);

        public bool ClipOutRect(RectF rect)
        {
            // Unlike Android, the clip is not reduced: a later draw is dropped only when it lies
            // wholly inside one clipped-out rect, and a draw partly inside still counts.
            state.ClippedOut.Add(ToScreen(rect));
            return true;
        }

        public void Translate(float dx, float dy) => state.Matrix = Matrix.Multiply(state.Matrix, Matrix.Translation(dx, dy));

        public void Rotate(float degrees)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            state.Matrix = Matrix.Multiply(state.Matrix, new[] { c, -s, 0, s, c, 0, 0, 0, 1f });
        }

        public void Concat(Matrix matrix) => state.Matrix = Matrix.Multiply(state.Matrix, matrix.Values);

        public void DrawRect(Rect rect, Paint paint) => DrawRect(ToRectF(rect), paint);

        public void DrawRect(RectF rect, Paint paint) => Record(null, rect, rect.Left, rect.Top, paint);

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
            var r = new RectF();
            r.Set(Math.Min(startX, stopX), Math.Min(startY, stopY), Math.Max(startX, stopX), Math.Max(startY, stopY));
            Record(null, r, startX, startY, paint);
        }

        public void DrawText(string text, float x, float y, Paint paint)
        {
            float width = paint.MeasureText(text);
            float left = paint.TextAlign == Paint.Align.Center ? x - width / 2 : paint.TextAlign == Paint.Align.Right ? x - width : x;
            var metrics = paint.GetFontMetrics();
            var r = new RectF();
            r.Set(left, y + metrics.Top, left + width, y + metrics.Bottom);
            Record(text, r, x, y, paint);
        }

        void Record(string text, RectF bounds, float x, float y, Paint paint)
        {
            var r = ToScreen(bounds);
            var c = state.Clip;
            bool inClip = r.Left <= c.Right && r.Right >= c.Left && r.Top <= c.Bottom && r.Bottom >= c.Top;
            bool clippedOut = state.ClippedOut.Any(o => r.Left >= o.Left && r.Right <= o.Right && r.Top >= o.Top && r.Bottom <= o.Bottom);
            if (!inClip || clippedOut || state.Alpha <= 0 || paint.Color.A == 0)
                return;
            new Matrix { Values = state.Matrix }.MapPoint(x, y, out var sx, out _);
            Drawn.Add(new Drawing(text, sx));
        }

        RectF ToScreen(RectF rect)
        {
            var r = new RectF();
            new Matrix { Values = state.Matrix }.MapRect(r, rect);
            return r;
        }

        static RectF ToRectF(Rect rect)
        {
            var r = new RectF();
            r.Set(rect.Left, rect.Top, rect.Right, rect.Bottom);
            return r;
        }
    }
}
