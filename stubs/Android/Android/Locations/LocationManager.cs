// Stand-in of android.location.LocationManager: the phone's location providers. Location is on
// unless the setting `location` is "off"; the last fix is the position of the setting `gps`, and it
// comes from a mock-location app when the setting `mock_location` is on.
using System;

namespace Android.Locations
{
    public partial class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";

        public bool IsProviderEnabled(string provider) =>
            !string.Equals(StandIn.Settings.Get("location", "on"), "off", StringComparison.OrdinalIgnoreCase);

        public Location GetLastKnownLocation(string provider)
        {
            if (!IsProviderEnabled(provider) || string.IsNullOrWhiteSpace(StandIn.Settings.Get("gps"))) return null;
            string mock = StandIn.Settings.Get("mock_location", "off");
            return new Location { IsFromMockProvider = mock == "on" || mock == "1" || mock == "true" };
        }
    }

    public partial class Location : Java.Lang.Object
    {
        public bool IsFromMockProvider { get; internal set; }
    }
}
