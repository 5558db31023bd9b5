/*
 * Hosts the Xamarin.Forms app on Android. OnCreate sets up SSL checking, initializes Forms and its
 * plugins, starts BackgroundService, and loads App. It then subscribes to a message that toggles
 * screen-capture protection, requests storage permissions on older OS versions, and stores the
 * public Downloads path in App.ls_FolderPath. InitializedFirebase first tries Firebase's default
 * setup and falls back to explicit options. Permission results are forwarded to
 * Xamarin.Essentials.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using ImageCircle.Forms.Plugin.Droid;
using Matcha.BackgroundService.Droid;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Xamarin.Essentials;
using Xamarin.Forms;
using System;
using Android;
using Android.Content;
using Android.Views;
using Android.Webkit;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Application = Android.App.Application;
using Xamarin.Forms.Platform.Android;
using System.Net.Http;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using MyPower.DependencyServices;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Android.Util;
using System.Globalization;

namespace MyPower.Droid
{
    [Activity(Label = "myPower", Icon = "@mipmap/iconV2", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        public static string ps_PlayServiceCheck = "";
        public static string ps_Token = "";

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Server certificates pass only when there are no SSL policy errors. Both handlers
            // apply the same test; with several handlers attached, the delegate returns the result
            // of the last one invoked.
            ServicePointManager.ServerCertificateValidationCallback += (o, cert, chain, errors) => errors == SslPolicyErrors.None;
            ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            // Forms flags only take effect if set before Forms.Init is called.
            Forms.SetFlags(new string[] { "FastRenderers_Experimental" });
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // Tab bar and toolbar layouts must be assigned before LoadApplication creates the
            // pages.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.toolbar;
            BackgroundAggregator.Init(this);
            // Runs on every activity creation; BackgroundService's IsStarted check keeps this from
            // creating a second set of timers.
            StartService(new Intent(this, typeof(BackgroundService)));
            ImageCircleRenderer.Init();
            CrossFingerprint.SetCurrentActivityResolver(() => { return this; });
            Forms.SetFlags(new string[] { "SwipeView_Experimental" });
            // Registered after the resolver above, so fingerprint prompts get their activity from
            // CrossCurrentActivity, which is initialized two lines below.
            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            // Essentials and CurrentActivity are initialized before LoadApplication, so App code
            // can use them from its constructor.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);


            LoadApplication(new MyPower.App());

            // Removing this instance's subscription first leaves at most one handler for the
            // message per activity instance.
            MessagingCenter.Unsubscribe<string>(this, "WindowManagerFlags");
            // "On" sets the Secure window flag, which blocks screenshots and hides the screen in
            // recent apps. Any other value clears it.
            MessagingCenter.Subscribe<string>(this, "WindowManagerFlags", (value) =>
            {
                if (value == "On")
                {
                    Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
                }
                else
                {
                    Window.ClearFlags(WindowManagerFlags.Secure);
                }
            });

            int l_os_vol = DeviceInfo.Version.Major;
            // Storage permissions are requested only on Android 12 or lower. Each permission is
            // requested separately with request code 0, and the answers arrive in
            // OnRequestPermissionsResult.
            if (DeviceInfo.Version.Major <= 12)
            {
                if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage) != Permission.Granted)
                {
                    AndroidX.Core.App.ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.WriteExternalStorage }, 000);
                }
                if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted)
                {
                    AndroidX.Core.App.ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.ReadExternalStorage }, 000);
                }
            }

            // The Downloads path is stored whether or not the permissions above have been granted
            // yet.
            string l_path = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            App.ls_FolderPath = l_path;
        }
        /// <summary>
        /// If default initialization returns null or throws, Firebase is initialized with
        /// explicitly built options instead.
        /// </summary>
        public void InitializedFirebase()
        {
            try
            {
                var app = Firebase.FirebaseApp.InitializeApp(this);

                if (app == null)
                {
                    var options = new Firebase.FirebaseOptions.Builder()
                        .SetApplicationId("<firebase-application-id>")
                        .SetApiKey("<firebase-api-key>")
                        .SetDatabaseUrl("https://<firebase-project-id>.firebaseio.com")
                        .SetStorageBucket("<firebase-project-id>.appspot.com")
                        .SetGcmSenderId("<gcm-sender-id>")
                        .Build();
                    app = Firebase.FirebaseApp.InitializeApp(this, options);
                }
            }
            catch (Exception ex)
            {
                var options = new Firebase.FirebaseOptions.Builder()
                    .SetApplicationId("<firebase-application-id>")
                    .SetApiKey("<firebase-api-key>")
                    .SetDatabaseUrl("https://<firebase-project-id>.firebaseio.com")
                    .SetStorageBucket("<firebase-project-id>.appspot.com")
                    .SetGcmSenderId("<gcm-sender-id>")
                    .Build();
                Firebase.FirebaseApp.InitializeApp(this, options);
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Essentials Required
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Essentials is given the result first so its pending permission requests can
            // complete; the base call keeps the normal activity handling.
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        CultureInfo ls_Culture = new CultureInfo("en-US");
    }
}
