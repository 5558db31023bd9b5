// Stand-in of android.view.VelocityTracker: the finger's speed over the last 100 ms of its moves
// (Android's horizon), from the events' times.
using System;
using System.Collections.Generic;

namespace Android.Views
{
    public sealed partial class VelocityTracker : Java.Lang.Object
    {
        const long Horizon = 100;
        readonly List<(long Time, float Y)> moves = new List<(long, float)>();

        VelocityTracker()
        {
        }

        public static VelocityTracker Obtain() => new VelocityTracker();

        public float YVelocity { get; private set; }

        public void Clear() => moves.Clear();

        public void AddMovement(MotionEvent e) => moves.Add((e.EventTime, e.GetY()));

        /// <summary>Velocity in pixels per units ms (1000: per second), at most maxVelocity either way.</summary>
        public void ComputeCurrentVelocity(int units, float maxVelocity)
        {
            YVelocity = 0;
            if (moves.Count == 0)
                return;
            var last = moves[moves.Count - 1];
            var first = moves.Find(m => last.Time - m.Time <= Horizon);
            long dt = last.Time - first.Time;
            if (dt <= 0)
                return;
            YVelocity = Math.Clamp((last.Y - first.Y) * units / dt, -maxVelocity, maxVelocity);
        }
    }
}
