// Stand-in of Android.Runtime.GeneratedEnumAttribute: marks a bound enum of the Xamarin bindings.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed partial class GeneratedEnumAttribute : Attribute
    {
    }
}
