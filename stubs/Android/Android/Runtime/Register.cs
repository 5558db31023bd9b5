// Stand-ins of Android.Runtime's binding attributes and JniHandleOwnership: they name a class for
// Java and keep members from the linker; nothing links or registers here, so they only carry their values.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed partial class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed partial class PreserveAttribute : Attribute
    {
        public bool Conditional { get; set; }
    }

    public enum JniHandleOwnership
    {
    }
}
