// Stand-in of Xamarin.Essentials' Permissions: the phone's user grants a permission unless the
// setting `permission_<name>` says `denied` (e.g. `set permission_photos denied`).
using System;
using System.Threading.Tasks;
using StandIn;

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Denied = 1, Granted = 3 }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public Task<PermissionStatus> CheckStatusAsync() =>
                Task.FromResult(string.Equals(Settings.Get("permission_" + GetType().Name.ToLowerInvariant(), ""), "denied", StringComparison.OrdinalIgnoreCase)
                    ? PermissionStatus.Denied : PermissionStatus.Granted);
        }

        public class Photos : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => new T().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => new T().CheckStatusAsync();
    }
}
