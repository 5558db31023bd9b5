// Stand-in of android.util.Log (the namespace Android.Util; its members come with the wheel
// picker's part of the stand-in).
namespace Android.Util
{
    public static partial class Log
    {
    }
}
