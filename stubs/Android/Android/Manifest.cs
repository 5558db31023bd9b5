// Stand-in of android.Manifest.permission: the names of the permissions that the app checks.
namespace Android
{
    public sealed partial class Manifest
    {
        public static partial class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadMediaImages = "android.permission.READ_MEDIA_IMAGES";
        }
    }
}
