// Stand-in of Xamarin.Essentials (the served package's .NET build throws on every device call):
// only the members that the app calls. The position, network state, device name and Android version
// come from StandIn.Settings, never from a constant; a vibration shows on the phone's screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using StandIn;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { None = 1, Internet = 4 }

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
    }

    public static class DeviceInfo
    {
        // The Android release of each API level from 21 (5.0) on: the phone's level is the setting
        // `sdk_int`, which Build.VERSION.SdkInt reads too.
        static readonly string[] releases = { "5.0", "5.1", "6.0", "7.0", "7.1", "8.0", "8.1", "9.0", "10.0", "11.0", "12.0", "12.0", "13.0", "14.0", "15.0", "16.0" };

        public static string Name => Settings.Get("device_name", "Android stand-in");
        public static Version Version => Version.Parse(releases[int.Parse(Settings.Get("sdk_int", "33"), CultureInfo.InvariantCulture) - 21]);
    }

    public class Location
    {
        public Location(double latitude, double longitude, double altitude) { Latitude = latitude; Longitude = longitude; Altitude = altitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public AltitudeReferenceSystem AltitudeReferenceSystem { get; set; }
    }

    public enum AltitudeReferenceSystem { Ellipsoid = 2 }

    public enum GeolocationAccuracy { Default = 0, Best = 5 }

    /// <summary>The phone has one fix (the setting `gps`), whatever accuracy is asked.</summary>
    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) { }
    }

    public static class Geolocation
    {
        /// <summary>The position set with `set gps LAT,LON[,ALT]`; null (no fix) when none is set.</summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var text = Settings.Get("gps");
            if (string.IsNullOrWhiteSpace(text)) return Task.FromResult<Location>(null);
            var f = text.Split(',').Select(s => double.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();
            return Task.FromResult(new Location(f[0], f[1], f.Length > 2 ? f[2] : 0) { AltitudeReferenceSystem = AltitudeReferenceSystem.Ellipsoid });
        }
    }

    public class Placemark
    {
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
        /// <summary>The phone's screen shows the vibration (Android's default length is 500 ms).</summary>
        public static void Vibrate() => Vibrate(TimeSpan.FromMilliseconds(500));
        public static void Vibrate(TimeSpan duration) => Settings.Show("vibrate " + duration.TotalMilliseconds + " ms");
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }
}
