// Stand-in of android.view.Gravity: placing a w x h box inside a container, as Android does.
using System;
using Android.Graphics;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
    }

    public static partial class Gravity
    {
        // Per axis: bit 1 pulls to the start (left/top), bit 2 to the end; neither centres, both fill.
        public static void Apply(GravityFlags gravity, int w, int h, Rect container, Rect outRect)
        {
            var (left, right) = Axis((int)gravity & 6, w, container.Left, container.Right);
            var (top, bottom) = Axis(((int)gravity >> 4) & 6, h, container.Top, container.Bottom);
            outRect.Set(left, top, right, bottom);
        }

        static (int, int) Axis(int pull, int size, int start, int end)
        {
            switch (pull)
            {
                case 0: start += (end - start - size) / 2; return (start, start + size);
                case 2: return (start, start + size);
                case 4: return (end - size, end);
                default: return (start, end);
            }
        }
    }
}
