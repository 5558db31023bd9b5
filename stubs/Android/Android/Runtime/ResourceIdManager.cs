// Stand-in of Android.Runtime.ResourceIdManager. On a phone it renumbers a library's resource ids
// to the app's merged table; here the ids stay as each Resource designer gives them (the stand-in's
// Resources reads them from there), so there is nothing to renumber.
namespace Android.Runtime
{
    public static partial class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
