// Stand-in of Xamarin.Essentials (the served package's .NET build throws on every device call):
// only the members that the app calls. Position, network state, permissions and picked files come
// from StandIn.Settings, never from a constant.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using StandIn;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess =>
            Settings.Get("network", "internet").Equals("none", StringComparison.OrdinalIgnoreCase) ? NetworkAccess.None : NetworkAccess.Internet;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) { this.name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name;
        public static bool operator ==(DevicePlatform a, DevicePlatform b) => a.Equals(b);
        public static bool operator !=(DevicePlatform a, DevicePlatform b) => !a.Equals(b);
    }

    public static class DeviceInfo
    {
        public static string Name => Settings.Get("device_name", "Android stand-in");
        public static Version Version => Version.Parse(Settings.Get("android_version", "13.0"));
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public class Location
    {
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public Location(double latitude, double longitude, double altitude) : this(latitude, longitude) { Altitude = altitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public double? Accuracy { get; set; }
        public double? VerticalAccuracy { get; set; }
        public bool IsFromMockProvider { get; set; }
        public AltitudeReferenceSystem AltitudeReferenceSystem { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public enum AltitudeReferenceSystem { Unspecified, Terrain, Ellipsoid, Geoid, Surface }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest() { }
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) : this(accuracy) { Timeout = timeout; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>The position set with `set gps LAT,LON[,ALT]`; null (no fix) when none is set.</summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(Current());
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken token) => Task.FromResult(Current());
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Current());

        static Location Current()
        {
            var text = Settings.Get("gps");
            if (string.IsNullOrWhiteSpace(text)) return null;
            var f = text.Split(',').Select(s => double.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();
            return new Location(f[0], f[1]) { Altitude = f.Length > 2 ? f[2] : 0, Accuracy = 5, VerticalAccuracy = 5, AltitudeReferenceSystem = AltitudeReferenceSystem.Ellipsoid, Timestamp = DateTimeOffset.UtcNow };
        }
    }

    public class Placemark
    {
        public Location Location { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string FeatureName { get; set; }
        public string PostalCode { get; set; }
        public string SubLocality { get; set; }
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
        public string Locality { get; set; }
        public string AdminArea { get; set; }
        public string SubAdminArea { get; set; }
    }

    public static class Geocoding
    {
        /// <summary>No geocoder can be had here: no place is known for any position.</summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude) =>
            Task.FromResult(Enumerable.Empty<Placemark>());
    }

    public static class Vibration
    {
        public static int Count { get; private set; }
        public static void Vibrate() => Count++;
        public static void Vibrate(TimeSpan duration) => Count++;
        public static void Vibrate(double milliseconds) => Count++;
    }
}

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException() { }
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException() { }
        public FeatureNotEnabledException(string message) : base(message) { }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }
}
