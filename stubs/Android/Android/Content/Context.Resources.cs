// Stand-in of android.content.Context's resources and package name. The package name is the
// installed app's (its manifest's), else the running program's (its assembly name), or the stand-in
// setting `package_name`.
using System.Reflection;
using Android.Content.Res;
using Android.Util;

namespace Android.Content
{
    public partial class Context
    {
        static readonly Resources AppResources = new Resources();

        public Resources Resources => AppResources;

        public string PackageName => StandIn.Package.Name ?? StandIn.Settings.Get("package_name", Assembly.GetEntryAssembly()?.GetName().Name);

        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
            => Resources.ObtainStyledAttributes(set, attrs, defStyleRes);

        public TypedArray ObtainStyledAttributes(int resid, int[] attrs) => Resources.ObtainStyledAttributes(null, attrs, resid);
    }
}
