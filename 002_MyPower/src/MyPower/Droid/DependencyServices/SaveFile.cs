/*
 * Writes byte arrays to files and shares a saved PDF through the Android chooser. SaveFiles runs
 * synchronously and returns a completed task holding the path, or null if anything threw. OpenFile
 * expects a path that the app's FileProvider can expose.
 */
using Android.OS;
using Android.Widget;
using MyPower.DependencyServices;
using System;
using System.IO;
using System.Threading.Tasks;
using AndroidX.Core.Content;
using Android.Content;
using Android;

[assembly: Xamarin.Forms.Dependency(typeof(MyPower.Droid.DependencyServices.SaveFile))]
namespace MyPower.Droid.DependencyServices
{
    class SaveFile : ISaveFile
    {
        public Task<string> SaveFiles(string filename, byte[] bytes)
        {
            string val = filename;
            try
            {
                // A null array throws inside TrimEnd, which also ends in the null result.
                bytes = TrimEnd(bytes);
                File.WriteAllBytes(filename, bytes);    
            }
            catch(Exception ex)
            {
                // Null is returned when the write did not succeed.
                val = null;
            }
            return Task.FromResult(val);
        }

        public static byte[] TrimEnd(byte[] array)
        {
            // Finds the last non-zero byte and cuts after it, so {5,0,7,0,0} gives lastIndex 2 and
            // becomes {5,0,7}; an all-zero or empty array gives -1 and resizes to length 0.
            int lastIndex = Array.FindLastIndex(array, b => b != 0);

            Array.Resize(ref array, lastIndex + 1);

            return array;
        }

        [System.Obsolete]
        public void OpenFile(string filePath)
        {
            var file = new Java.IO.File(filePath);

            try
            {
                var context = (Xamarin.Forms.Forms.Context as Android.App.Activity);

                /// uri file
                Android.Net.Uri u = FileProvider.GetUriForFile(context, "com.companyname.mypower.provider", file);
               
                /// instance
                Intent emailIntent = new Intent(Android.Content.Intent.ActionSend);
                emailIntent.SetType("application/pdf");
                emailIntent.PutExtra(Android.Content.Intent.ExtraStream, u);
                // Without this grant, the receiving app cannot read the content URI that
                // FileProvider produced.
                emailIntent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);
                context.StartActivity(Android.Content.Intent.CreateChooser(emailIntent, "Send email"));
            }
            catch (Exception ex )
            {
                ex.ToString();
                Toast.MakeText(Xamarin.Forms.Forms.Context, "There's no app to open dpf files", ToastLength.Short).Show();
            }
        }
    }
}
