using System.Threading.Tasks;
using BiometricAuthentication;
using MyPower.Droid.DependencyServices;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

[assembly: Xamarin.Forms.Dependency(typeof(BiometricAuthenticateService))]
namespace MyPower.Droid.DependencyServices
{
    /// <summary>
    /// The biometric service of the passcode pages, on the fingerprint sensor: "TouchId" when a
    /// fingerprint is enrolled, "None" otherwise.
    /// </summary>
    public class BiometricAuthenticateService : IBiometricAuthenticateService
    {
        public string GetAuthenticationType()
        {
            return fingerprintEnabled() ? "TouchId" : "None";
        }

        public async Task<bool> AuthenticateUserIDWithTouchID()
        {
            var result = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration("Fingerprint scanner!", "Scan your Fingerprint to verify")).ConfigureAwait(true);
            return result.Authenticated;
        }

        public bool fingerprintEnabled()
        {
            return CrossFingerprint.Current.IsAvailableAsync(false).Result;
        }
    }
}
