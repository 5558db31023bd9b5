// Stand-in of android.content.pm.PackageManager: the installed app's package information, read
// from the manifest that ships with it; and the permission states.
using System;

namespace Android.Content.PM
{
    public partial class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != StandIn.Package.Name) throw new NameNotFoundException(packageName);
            return new PackageInfo { VersionName = StandIn.Package.VersionName };
        }

        public partial class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }

    [Flags]
    public enum PackageInfoFlags { }

    public enum Permission { Denied = -1, Granted = 0 }
}
