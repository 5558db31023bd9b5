/*
 * Handles the OTP resend action: it allows at most three resends, clears the entry state, starts a
 * cooldown, sends an "RGU1" request, then shows the server's error or the new reference code.
 */
using Plugin.Media;
using PowerMobileLib;
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyPower
{
	public partial class HRPLoginOTP : ContentPage
	{
        private async void ResendOTP(object o)
        {
            string str_OTPRef;

            if (li_CountResend >= 3)
            {
                return;
            }

            lbl_CountOTPIncorrect.Text = "";
            btn_ConfirmOTP.IsEnabled = true;
            edt_OTP_Code.Text = "";
            // Resetting the failure count gives the user fresh attempts for the new code.
            li_CountOTPFail = 0;

            Resend_Cooldown();

            string ls_result = await Core_Function.SetupRequest("RGU1", _code + "," + _username + "," + _password + "," + ls_hrpotp, "").ConfigureAwait(true);
            string ls_msg = "";
            int li_pos = 1;
            if (ls_result.Trim().Length > 0)
            {
                li_pos = Convert.ToInt32(ls_result.IndexOf("E", 0));
            }

            // Only a result starting with "E" is an error; an empty result leaves li_pos at 1 and
            // counts as success.
            if (li_pos == 0)
            {
                ls_msg = Core_Function.getVerb("E", ls_result, 0);
                await DisplayAlert("", ls_msg, "OK").ConfigureAwait(true);
            }
            else
            {
                str_OTPRef = "";
                str_OTPRef = Core_Function.ls_st_otp_code;
                RefCode.Text = str_OTPRef;
            }

            // Failed requests also count toward the three-resend limit.
            li_CountResend = li_CountResend + 1;
        }
	}
}
