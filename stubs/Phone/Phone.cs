// Stand-in of the phone: each boot is a fresh app process (its own AssemblyLoadContext, so the
// app's and Xamarin.Forms' static state start anew), with the phone's storage as its home folder.
// The app then runs on the phone's main thread; commands and the screen pass as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;

namespace StandIn
{
    public sealed class Phone : IDisposable
    {
        readonly string storage;
        readonly IDictionary<string, string> environment;
        Dictionary<string, Delegate> process;

        Phone(string storage, IDictionary<string, string> environment)
        {
            this.storage = Path.GetFullPath(storage);
            this.environment = environment ?? new Dictionary<string, string>();
        }

        /// <summary>
        /// Switches the phone on and starts the app. The storage folder holds the app's documents,
        /// database and downloads; environment holds settings such as MYPOWER_SERVER.
        /// </summary>
        public static Phone Boot(string storage, IDictionary<string, string> environment = null)
        {
            var phone = new Phone(storage, environment);
            phone.Start();
            return phone;
        }

        /// <summary>Ends the app's process and starts the app again on the same storage.</summary>
        public void Restart()
        {
            Kill();
            Start();
        }

        void Start()
        {
            foreach (System.Collections.DictionaryEntry e in System.Environment.GetEnvironmentVariables())
                if (((string)e.Key).StartsWith("MYPOWER_")) System.Environment.SetEnvironmentVariable((string)e.Key, null);
            foreach (var e in environment) System.Environment.SetEnvironmentVariable(e.Key, e.Value);
            Directory.CreateDirectory(Path.Combine(storage, "Documents"));
            Directory.CreateDirectory(Path.Combine(storage, "Download"));
            System.Environment.SetEnvironmentVariable("HOME", storage);

            var context = new ProcessContext(Path.GetDirectoryName(typeof(Phone).Assembly.Location));
            Assembly phone = context.LoadFromAssemblyName(typeof(Phone).Assembly.GetName());
            var start = phone.GetType(typeof(PhoneProcess).FullName).GetMethod(nameof(PhoneProcess.Start));
            process = (Dictionary<string, Delegate>)start.Invoke(null, null);
        }

        /// <summary>Runs one command (tap, type, pick, back, menu, answer, set, wait, quit) and returns the screen.</summary>
        public string Do(string command) => ((Func<string, string>)process["command"])(command);

        /// <summary>What the screen shows now.</summary>
        public string Screen => Do("screen");

        /// <summary>Why the app's process ended; null while it runs.</summary>
        public string Ended => ((Func<string>)process["ended"])();

        /// <summary>Waits until the screen shows the text; false when it doesn't within the time.</summary>
        public bool WaitFor(string text, int milliseconds = 20000)
        {
            long end = System.Environment.TickCount64 + milliseconds;
            do
            {
                if (Screen.Contains(text)) return true;
                Thread.Sleep(100);
            } while (System.Environment.TickCount64 < end);
            return false;
        }

        /// <summary>The implementation that DependencyService.Get gives for the interface, in the app's process.</summary>
        public object Service(string interfaceName) => ((Func<string, object>)process["service"])(interfaceName);

        /// <summary>Runs the function on the app's main thread.</summary>
        public object OnMain(Func<object> function) => ((Func<Func<object>, object>)process["main"])(function);

        /// <summary>A type of the app's process, by its full name.</summary>
        public Type Type(string fullName) => ((Func<string, Type>)process["type"])(fullName);

        /// <summary>Calls a method (public or not, of the object's type or its interfaces) on the main thread.</summary>
        public object Call(object target, string method, params object[] args) =>
            OnMain(() => PhoneProcess.FindMethod(target is Type t ? t : target.GetType(), method, args.Length).Invoke(target is Type ? null : target, args));

        void Kill()
        {
            if (process != null && Ended == null) Do("quit");
        }

        public void Dispose() => Kill();

        /// <summary>The assemblies of one app process: the app's and their libraries, loaded afresh.</summary>
        sealed class ProcessContext : AssemblyLoadContext
        {
            readonly string folder;
            public ProcessContext(string folder) : base("phone process") { this.folder = folder; }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(folder, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
