// Stand-in of the phone's time as its delayed work sees it (Handler posts, the background tasks):
// a delayed action runs on a real timer when its time comes; Advance lets time pass at once, so
// what falls due in it runs now and the rest comes that much sooner.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace StandIn
{
    public static class Clock
    {
        static readonly List<Delay> delays = new List<Delay>();
        static long passed;

        static long Now => Environment.TickCount64 + passed;

        public static void After(long milliseconds, Action action)
        {
            var delay = new Delay { Due = Now + milliseconds, Action = action };
            lock (delays)
            {
                delays.Add(delay);
                delay.Timer = new Timer(_ => Run(delay), null, Math.Max(0, milliseconds), Timeout.Infinite);
            }
        }

        /// <summary>Lets the time pass: what falls due in it runs now, in order.</summary>
        public static void Advance(TimeSpan time)
        {
            List<Delay> due;
            lock (delays)
            {
                passed += (long)time.TotalMilliseconds;
                due = delays.Where(d => d.Due <= Now).OrderBy(d => d.Due).ToList();
                foreach (var d in delays.Except(due)) d.Timer.Change(d.Due - Now, Timeout.Infinite);
            }
            foreach (var d in due) Run(d);
        }

        static void Run(Delay delay)
        {
            lock (delays)
            {
                if (!delays.Remove(delay)) return;
                delay.Timer.Dispose();
            }
            delay.Action();
        }

        sealed class Delay
        {
            public long Due;
            public Action Action;
            public Timer Timer;
        }
    }
}
