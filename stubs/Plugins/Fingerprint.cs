// Stand-in of the Plugin.Fingerprint plug-in: the finger that the phone's user lays on the sensor
// is the setting `fingerprint` (`set fingerprint ok|fail|none`): ok = an enrolled finger that
// matches, fail = one that doesn't, none or unset = no enrolled fingerprint.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        static Func<object> activityResolver;

        public static IFingerprint Current { get; } = new SensorFingerprint();

        public static void SetCurrentActivityResolver(Func<object> resolver) => activityResolver = resolver;

        sealed class SensorFingerprint : IFingerprint
        {
            static string Finger() => (StandIn.Settings.Get("fingerprint", "none") ?? "none").Trim().ToLowerInvariant();

            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) =>
                Task.FromResult(Finger() == "ok" || Finger() == "fail");

            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
            {
                string finger = Finger();
                var status = finger == "ok" ? FingerprintAuthenticationResultStatus.Succeeded
                    : finger == "fail" ? FingerprintAuthenticationResultStatus.Failed
                    : FingerprintAuthenticationResultStatus.NotAvailable;
                StandIn.Settings.Show(authRequestConfig.Title + " " + authRequestConfig.Reason + ": " + status);
                return Task.FromResult(new FingerprintAuthenticationResult { Status = status });
            }
        }
    }
}

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }
        public string Reason { get; }
    }

    public enum FingerprintAuthenticationResultStatus { Unknown, Succeeded, FallbackRequested, Failed, Canceled, TooManyAttempts, UnknownError, NotAvailable, Denied }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
        public FingerprintAuthenticationResultStatus Status { get; set; }
        public string ErrorMessage { get; set; }
    }
}
