// Stand-in of Android.Runtime (the Xamarin binding runtime): the marker of generated enums, and
// the resource id manager. The app's Resource class holds the final ids here, as a built app's
// does, so there are no library ids to update.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed partial class GeneratedEnumAttribute : Attribute
    {
    }

    public static partial class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
