/*
 * Opens a file in another app. It wraps the path as a content URI through the app's FileProvider
 * authority, looks up a MIME type from the file extension, and starts a view activity that is
 * granted read access to that URI.
 */
using System;
using System.IO;
using MyPower.Droid;
using Xamarin.Forms;
using TestFiles_XF.Droid.Services;
using TestFiles_XF.Interface;
using AndroidX.Core.Content;
using Android.Webkit;

[assembly: Xamarin.Forms.Dependency(typeof(TestFiles_XF.Droid.Services.OpenFiles))]
namespace TestFiles_XF.Droid.Services
{
    public class OpenFiles : IOpenFile
    {
        [Obsolete]
        public void OpenFile(string path) // path = file(ตำแหน่ง)
        {
            var java = new Java.IO.File(path);
            var activity = (Android.App.Activity)Xamarin.Forms.Forms.Context;
            var Uri = FileProvider.GetUriForFile(activity, "com.companyname.mypower.provider", java);

            var target = new Android.Content.Intent(Android.Content.Intent.ActionView);

            // NewTask is needed to start an activity outside the caller's task; ClearWhenTaskReset
            // drops the viewer from the task when the task is reset.
            target.SetFlags(Android.Content.ActivityFlags.ClearWhenTaskReset | Android.Content.ActivityFlags.NewTask);

            // check extension 
            var extension = MimeTypeMap.GetFileExtensionFromUrl(path);

            // check mimetype
            var mymeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension.ToLower());

            // The read grant lets the receiving app open the content URI, which it could not read
            // otherwise.
            target.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);
            target.SetDataAndType(Uri, mymeType);
            activity.StartActivity(target);
        }
    }
}
