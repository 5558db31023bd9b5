/*
 * Reports whether the last known GPS fix came from a mock provider. Returns false when there is no
 * LocationManager, GPS is off, the API is below 18, there is no last fix, or reading it throws.
 */
using System;
using Android.Content;
using Android.Locations;
using Android.OS;
using MyPower.DependencyServices;
using MyPower.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(MyPower.Droid.MockLocationEnabled))]
namespace MyPower.Droid
{
    public class MockLocationEnabled : IMockLocation
    {
        [Obsolete]
        public bool IsMockLocationEnabled()
        {
            var mgr = Android.App.Application.Context;

            if (mgr.GetSystemService(Context.LocationService) is LocationManager LocationManager)
            {
                if (LocationManager.IsProviderEnabled(LocationManager.GpsProvider) && Build.VERSION.SdkInt >= BuildVersionCodes.JellyBeanMr2)
                {
                    try
                    {
                        // An "is var" pattern always matches, even null, so the null case is
                        // handled by ?. and ?? on the next line.
                        if (LocationManager.GetLastKnownLocation(LocationManager.GpsProvider) is var location)
                        {
                            if ((location?.IsFromMockProvider ?? false))
                                return true;
                        }
                    }
                    catch { }
                }
                return false;
            }
            else
                return false;

        }        
    }
}
