// Stand-in of the Matcha.BackgroundService plug-in (not served): periodic tasks and their aggregator.
// Each registered task runs (off the main thread) once per interval on the phone's clock, for as
// long as its StartJob returns true and the service runs.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Matcha.BackgroundService
{
    public interface IPeriodicTask
    {
        TimeSpan Interval { get; }
        Task<bool> StartJob();
    }

    public static class BackgroundAggregatorService
    {
        static readonly Dictionary<Type, IPeriodicTask> tasks = new Dictionary<Type, IPeriodicTask>();
        // The running tasks, each with the token of its run (a stopped run ends at its next tick).
        static readonly Dictionary<IPeriodicTask, object> running = new Dictionary<IPeriodicTask, object>();

        /// <summary>Registers a task; a task of the same type is registered once.</summary>
        public static void Add<T>(Func<T> task) where T : IPeriodicTask
        {
            lock (tasks)
            {
                if (!tasks.ContainsKey(typeof(T))) tasks[typeof(T)] = task();
            }
        }

        public static void StartBackgroundService()
        {
            lock (tasks)
            {
                foreach (var task in tasks.Values)
                {
                    if (running.ContainsKey(task)) continue;
                    running[task] = new object();
                    Schedule(task, running[task]);
                }
            }
        }

        public static void StopBackgroundService()
        {
            lock (tasks) running.Clear();
        }

        static bool Runs(IPeriodicTask task, object run) => running.TryGetValue(task, out var r) && r == run;

        static void Schedule(IPeriodicTask task, object run) =>
            StandIn.Clock.After((long)task.Interval.TotalMilliseconds, () =>
            {
                lock (tasks) { if (!Runs(task, run)) return; }
                Task.Run(task.StartJob).ContinueWith(job =>
                {
                    lock (tasks)
                    {
                        if (!Runs(task, run)) return;
                        if (job.IsCompletedSuccessfully && job.Result) Schedule(task, run);
                        else running.Remove(task);
                    }
                });
            });
    }
}
