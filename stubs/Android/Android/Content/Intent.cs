// Stand-in of android.content.Intent: an explicit intent names the component (an Activity or a
// Service type) to start.
using System;

namespace Android.Content
{
    public partial class Intent : Java.Lang.Object
    {
        public Intent() { }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        /// <summary>The class the intent starts.</summary>
        public Type Component { get; set; }
    }
}
