// Stand-in of the phone's main (UI) thread: one thread with a queue, whose SynchronizationContext
// brings async continuations back to it, and delayed posts on real timers.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace StandIn
{
    public static class UiThread
    {
        static BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread thread;
        static int pending;
        static long lastRun = Environment.TickCount64;

        /// <summary>An exception that escaped to the main loop: the app crashed.</summary>
        public static event Action<Exception> Crashed;

        public static bool IsCurrent => Thread.CurrentThread == thread;

        public static void Start()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static void Stop() => queue.CompleteAdding();

        public static void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            try { queue.Add(action); }
            catch (InvalidOperationException) { Interlocked.Decrement(ref pending); }
        }

        public static void PostDelayed(Action action, long milliseconds) => Clock.After(milliseconds, () => Post(action));

        /// <summary>Runs the action on the main thread and waits for it.</summary>
        public static void Invoke(Action action)
        {
            if (IsCurrent) { action(); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) throw new AggregateException(error);
        }

        /// <summary>Waits until the queue has been empty for quietMs, or maxMs have passed.</summary>
        public static void WaitIdle(int quietMs = 250, int maxMs = 15000)
        {
            long end = Environment.TickCount64 + maxMs;
            while (Environment.TickCount64 < end)
            {
                if (Volatile.Read(ref pending) == 0 && Environment.TickCount64 - Interlocked.Read(ref lastRun) >= quietMs) return;
                Thread.Sleep(20);
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { Crashed?.Invoke(e); }
                finally
                {
                    Interlocked.Exchange(ref lastRun, Environment.TickCount64);
                    Interlocked.Decrement(ref pending);
                }
            }
        }

        sealed class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => UiThread.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
