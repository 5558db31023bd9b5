// Stand-in of Xamarin.Essentials.Platform (its Android side): the activity that Essentials works
// for. The Android types live in the platform stand-in, which builds on this assembly, so they are
// taken here as objects. No Essentials permission request waits for an answer on this phone.
using System;

namespace Xamarin.Essentials
{
    public static partial class Platform
    {
        public static object CurrentActivity { get; private set; }

        public static void Init(object activity, object bundle) => CurrentActivity = activity;

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
        }
    }
}
