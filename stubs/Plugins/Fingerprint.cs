// Stand-in of Plugin.Fingerprint (not served for .NET): the finger the phone's user lays on the
// sensor is the setting `fingerprint`: "match" (an enrolled finger), "nomatch", "cancel"; unset or
// "none", the phone has no enrolled fingerprint. The prompt shows on the phone's screen.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;
using StandIn;

namespace Plugin.Fingerprint.Abstractions
{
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

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; set; }
    }

    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        static Func<object> activityResolver;

        public static IFingerprint Current { get; } = new PhoneFingerprint();

        /// <summary>The activity that hosts the prompt (an Android activity).</summary>
        public static void SetCurrentActivityResolver(Func<object> resolver) => activityResolver = resolver;

        sealed class PhoneFingerprint : IFingerprint
        {
            static string Finger => Settings.Get("fingerprint", "none").ToLowerInvariant();

            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(Finger != "none");

            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration config, CancellationToken cancellationToken = default)
            {
                if (activityResolver?.Invoke() == null) throw new InvalidOperationException("No current activity to show the fingerprint prompt on");
                Settings.Show(config.Title + ": " + config.Reason);
                // Only an enrolled finger authenticates; "nomatch", "cancel" and none all fail.
                return Task.FromResult(new FingerprintAuthenticationResult { Authenticated = Finger == "match" });
            }
        }
    }
}
