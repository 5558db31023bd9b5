// Stand-in of android.content.Context: other parts of the stand-in add its members in files of their own.
namespace Android.Content
{
    public partial class Context : Java.Lang.Object
    {
    }
}
