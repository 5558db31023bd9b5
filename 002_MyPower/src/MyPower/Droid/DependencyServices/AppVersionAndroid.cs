/*
 * Reports the installed app version and the version shown on this package's Google Play page, and
 * opens that page. The store version comes from downloading the public store page's HTML and
 * taking the first version-like string inside double brackets; callers can compare it with the
 * installed VersionName. Any failure while fetching gives "N/A", and a page with no match gives an
 * empty string, so both mean the store version is unknown.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using MyPower.DependencyServices;
using Android.Net;
using System.Threading.Tasks;
using System.Globalization;

[assembly: Xamarin.Forms.Dependency(typeof(MyPower.Droid.DependencyServices.AppVersionAndroid))]
namespace MyPower.Droid.DependencyServices
{
    public class AppVersionAndroid : IAppVersion
    {
        public static MainActivity Instance { get; private set; }

        string Currentuser = "";
        string CurrentPlayStore = "";

        public string GetCurrentVersionUser()
        {
              /// instance current user
            Context context = global::Android.App.Application.Context;
            PackageInfo info = context.PackageManager.GetPackageInfo(context.PackageName,0);

            /// result current verion user
            return  info.VersionName;
        }

        public async Task<string> GetCurrentVersiononPlayStore()
        {
            CultureInfo ci = new CultureInfo("en-US");
            string ls_verRelease = "";

            var packageName = global::Android.App.Application.Context.PackageName;

            try
            {
                /// url to app
                var url = $"https://play.google.com/store/apps/details?id={packageName}";

                /// request to url
                using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                using (var handler = new HttpClientHandler())
                using (var httpClient = new HttpClient(handler))
                using (var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseContentRead))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var html = response.Content == null ? null : await response.Content.ReadAsStringAsync();

                        // Looks for text such as [["1.2.3"]]; if Content is null, html is null and
                        // Regex.Match throws, which the catch turns into "N/A".
                        Match verMatch = Regex.Match(html, "\\[\\[\"\\d+.\\d+.\\d+\"\\]\\]");

                        // The pattern has no capture groups, so Groups holds only group 0 and the
                        // Success check below is what decides.
                        if (verMatch.Groups.Count == 1) ///successful
                        {
                            if (verMatch.Groups[0].Success) ///successful
                            {
                                // Strips brackets and quotes, so [["2.4.10"]] becomes 2.4.10; with
                                // no match ls_verRelease stays empty and is returned as is.
                                ls_verRelease = verMatch.Value.Replace("[", "").Replace("]", "").Replace("\"", "");
                            }
                        }

                        return ls_verRelease;
                    }
                }
            }
            catch
            {
                return "N/A";
            }

            // Reached when the HTTP status code is not a success.
            return "N/A";
        }

        public void OpenAppInStore()
        {
            try
            {
                var packageName = global::Android.App.Application.Context.PackageName;

                var marketUri = global::Android.Net.Uri.Parse($"https://play.google.com/store/apps/details?id={packageName}");

                var intent = new Intent(Intent.ActionView, marketUri);
                // NewTask is required because the activity is started from the application
                // context, not from an Activity; NoHistory keeps the store page out of the back
                // stack. Any failure, such as no app able to view the link, is swallowed.
                intent.AddFlags(global::Android.Content.ActivityFlags.NoHistory | global::Android.Content.ActivityFlags.ClearWhenTaskReset | global::Android.Content.ActivityFlags.NewTask);
                global::Android.App.Application.Context.StartActivity(intent);
            }
            catch (Exception)
            {

            }
        }
    }
}
