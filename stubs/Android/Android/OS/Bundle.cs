// Stand-in of android.os.Bundle: the saved state handed to OnCreate (always none here).
namespace Android.OS
{
    public partial class Bundle : Java.Lang.Object
    {
    }
}
