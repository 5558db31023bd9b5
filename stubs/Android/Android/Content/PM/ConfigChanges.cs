// Stand-in of android.content.pm.ActivityInfo's configuration-change flags.
namespace Android.Content.PM
{
    [System.Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }
}
