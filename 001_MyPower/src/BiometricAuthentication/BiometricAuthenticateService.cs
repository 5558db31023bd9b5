/*
 * Declares two contracts without implementations: one returns a string, an awaitable bool and a
 * bool; the other has a void action and a bool check.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BiometricAuthentication
{
    public interface IBiometricAuthenticateService
    {
        string GetAuthenticationType();
        Task<bool> AuthenticateUserIDWithTouchID();
        bool fingerprintEnabled();
    }

    public interface IBiometricPieAuthenticate
    {
        void RegisterOrAuthenticate();

        bool CheckSDKGreater29();
    }
}
