// Stand-in of Xamarin.Essentials.Platform (its Android side): the calls the activity makes into
// Essentials. No Essentials stand-in needs the activity, and no Essentials permission request waits
// for an answer on this phone. The Android types live in the platform stand-in, which builds on
// this assembly, so they are taken here as objects.
using System;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(object activity, object bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Array grantResults)
        {
        }
    }
}
