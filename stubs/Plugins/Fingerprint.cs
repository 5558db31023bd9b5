// Stand-in of Plugin.Fingerprint (not served): the phone has a fingerprint sensor with a finger
// enrolled unless the setting `fingerprint` is `none` (the phone's command `set fingerprint none`).
using System;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;
using StandIn;

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new PhoneFingerprint();

        class PhoneFingerprint : IFingerprint
        {
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) =>
                Task.FromResult(!string.Equals(Settings.Get("fingerprint", ""), "none", StringComparison.OrdinalIgnoreCase));
        }
    }
}
