/*
 * Shows a message from shared code as a long Android toast on the application context.
 */
using Android.Widget;
using MyPower.DependencyServices;

[assembly: Xamarin.Forms.Dependency(typeof(MyPower.Droid.DependencyServices.MessageAndroid))]
namespace MyPower.Droid.DependencyServices
{
    public class MessageAndroid : IMessage
    {
        public void SendMessage(string message)
        {
            Toast.MakeText(Android.App.Application.Context, message, ToastLength.Long).Show();
        }
    }
}
