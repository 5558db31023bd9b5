// Stand-in of Xamarin.Forms' Android platform start (Xamarin.Forms.Forms): Init puts the phone's
// platform services into Device, registers the system resources and the exported renderers,
// effects and dependencies of the app's assemblies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        /// <summary>Flags count only before Init, as on a device.</summary>
        public static void SetFlags(params string[] flags)
        {
            if (!IsInitialized) Device.SetFlags(flags);
        }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            if (IsInitialized) return;
            Device.PlatformServices = new PhonePlatformServices();
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, PhoneSystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        sealed class PhoneSystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>A 360 x 640 dp screen at the density of the setting `density` (as DisplayMetrics reads it).</summary>
        sealed class PhoneDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(360 * ScalingFactor, 640 * ScalingFactor);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => new global::Android.Util.DisplayMetrics().Density;
        }

        sealed class PhonePlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !StandIn.UiThread.IsCurrent;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// This is always Light here, whereas the Android platform reads the theme from the
            /// device's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => StandIn.UiThread.Post(action);

            public Ticker CreateTicker() => new PhoneTicker();

            /// <summary>The assemblies of this app process only.</summary>
            public Assembly[] GetAssemblies() => AssemblyLoadContext.GetLoadContext(typeof(Forms).Assembly).Assemblies.ToArray();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Caption: return 12;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                    return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken).ConfigureAwait(false));
            }

            /// <summary>
            /// This throws in this stub, whereas the Android platform returns the app's isolated
            /// storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            /// <summary>
            /// This only shows the address as text, whereas the Android platform starts an activity
            /// to view the URI.
            /// </summary>
            public void OpenUriAction(Uri uri) => StandIn.Settings.Show("opened " + uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => StandIn.UiThread.Post(() =>
                {
                    if (!callback()) timer.Dispose();
                    else timer.Change(interval, Timeout.InfiniteTimeSpan);
                }), null, interval, Timeout.InfiniteTimeSpan);
            }

            public void QuitApplication() => StandIn.Activities.End("the app quit");

            /// <summary>
            /// No native view is measured: the request is the constraints capped at 100 by 20,
            /// unlike the Android platform, which measures the element's native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 20)));
        }

        sealed class PhoneTicker : Ticker
        {
            Timer timer;
            protected override void EnableTimer() =>
                timer = new Timer(_ => StandIn.UiThread.Post(() => SendSignals()), null, 0, 16);
            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }
}
