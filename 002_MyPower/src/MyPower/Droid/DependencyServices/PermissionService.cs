/*
 * Answers whether the app may read the photo library, without asking the user. On OS major version
 * 13 and later it checks the media-images read permission, and on 12 and earlier the
 * external-storage read permission. The two ranges cover every version once, so true means the one
 * relevant permission is granted.
 */
using AndroidX.Core.Content;
using Android.Content.PM;
using MyPower.DependencyServices;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(MyPower.Droid.DependencyServices.PermissionService))]
namespace MyPower.Droid.DependencyServices
{
    public class PermissionService : IPhotoLibraryPermissionService
    {
        public bool RequestPhotoLibraryPermission()
        {
            if (DeviceInfo.Version.Major >= 13)
            {
                if (ContextCompat.CheckSelfPermission(global::Android.App.Application.Context, global::Android.Manifest.Permission.ReadMediaImages) != Permission.Granted)
                {
                    return false;
                }
            }
            if (DeviceInfo.Version.Major <= 12) 
            {
                if (ContextCompat.CheckSelfPermission(global::Android.App.Application.Context, global::Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted)
                {
                    return false;
                }
            }
            return true;
        }

        public void ShowPhotoLibraryPermissionDialog()
        {
        }

        public void OpenSettings()
        {
        }
    }
}
