// Stand-in of android.widget.OverScroller: scrolls and flings that run over real time (the
// uptime clock). A fling goes the distance and time of Android's fling physics for its velocity,
// decelerating, and ends where it meets a bound (the bounce past it is left out); a scroll eases out.
using System;
using Android.Content;

namespace Android.Widget
{
    public partial class OverScroller : Java.Lang.Object
    {
        const double Inflexion = 0.35, Friction = 0.015;
        static readonly double DecelerationRate = Math.Log(0.78) / Math.Log(0.9);
        readonly object gate = new object();
        readonly double physicalCoeff;
        long startTime;
        int duration, startY, finalY, currY, minY = int.MinValue, maxY = int.MaxValue;
        bool finished = true;

        public OverScroller(Context context)
        {
            // Gravity in px/s² at this screen's density, as Android's Scroller has it.
            physicalCoeff = 9.80665 * 39.37 * context.Resources.DisplayMetrics.Density * 160 * 0.84;
        }

        public bool IsFinished
        {
            get { lock (gate) return finished; }
        }

        public int CurrY
        {
            get { lock (gate) return currY; }
        }

        public void AbortAnimation()
        {
            lock (gate)
            {
                currY = Bound(finalY);
                finished = true;
            }
        }

        public void StartScroll(int startX, int startY, int dx, int dy, int duration)
        {
            lock (gate)
                Start(startY, startY + dy, duration, int.MinValue, int.MaxValue);
        }

        public void Fling(int startX, int startY, int velocityX, int velocityY, int minX, int maxX, int minY, int maxY, int overX, int overY)
        {
            double v = Math.Abs(velocityY), distance = 0;
            int time = 0;
            if (v > 0)
            {
                double l = Math.Log(Inflexion * v / (Friction * physicalCoeff));
                time = (int)(1000 * Math.Exp(l / (DecelerationRate - 1)));
                distance = Friction * physicalCoeff * Math.Exp(DecelerationRate / (DecelerationRate - 1) * l);
            }
            lock (gate)
                Start(startY, startY + (int)Math.Round(Math.Sign(velocityY) * distance), time, minY, maxY);
        }

        /// <summary>Moves CurrY to where the scroll is now; false once it had already finished.</summary>
        public bool ComputeScrollOffset()
        {
            lock (gate)
            {
                if (finished)
                    return false;
                long elapsed = Environment.TickCount64 - startTime;
                double t = duration <= 0 ? 1 : Math.Min(1, (double)elapsed / duration);
                double eased = 1 - (1 - t) * (1 - t);
                double y = startY + (finalY - startY) * eased;
                currY = Bound(y);
                // A fling ends where it meets a bound.
                finished = t >= 1 || currY != (int)Math.Round(y);
                return true;
            }
        }

        void Start(int from, int to, int time, int min, int max)
        {
            startTime = Environment.TickCount64;
            startY = currY = from;
            (finalY, minY, maxY, duration, finished) = (to, min, max, time, false);
        }

        int Bound(double y) => (int)Math.Max(minY, Math.Min(maxY, Math.Round(y)));
    }
}
