// Stand-in of Android's service manager for one app process: Context.StartService creates the
// service that the intent names (once, with OnCreate) and hands it each start command, on the main
// thread; when the process ends, its services are destroyed.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace StandIn
{
    public static class Services
    {
        static readonly Dictionary<Type, Service> running = new Dictionary<Type, Service>();
        static int startId;

        static Services() => Activities.Ended += _ => Destroy();

        public static void Start(Intent intent)
        {
            if (intent.Component == null || !typeof(Service).IsAssignableFrom(intent.Component))
                throw new ArgumentException("No service for the intent");
            UiThread.Post(() =>
            {
                if (Activities.IsEnded) return;
                if (!running.TryGetValue(intent.Component, out Service service))
                {
                    service = (Service)Activator.CreateInstance(intent.Component);
                    running[intent.Component] = service;
                    service.OnCreate();
                }
                service.OnStartCommand(intent, 0, ++startId);
            });
        }

        static void Destroy()
        {
            foreach (var service in running.Values) service.OnDestroy();
            running.Clear();
        }
    }
}
