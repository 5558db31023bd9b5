// Stand-in of the apps that take the app's implicit intents (the system chooser, a browser, a file
// viewer): the phone's screen shows what the app handed over, e.g.
// "Send email: application/pdf content://<authority>/root/<path>".
using System.Linq;
using Android.Content;

namespace StandIn
{
    public static class Chooser
    {
        /// <summary>Shows an implicit intent; false for an explicit one (an activity of the app).</summary>
        public static bool Open(Intent intent)
        {
            if (intent.Component != null) return false;
            if (intent.Action == Intent.ActionChooser)
                Settings.Show(intent.GetStringExtra(Intent.ExtraTitle) + ": " + Describe((Intent)intent.GetParcelableExtra(Intent.ExtraIntent)));
            else
                Settings.Show("Open with: " + Describe(intent));
            return true;
        }

        static string Describe(Intent intent) =>
            string.Join(" ", new[] { intent.Type, (intent.GetParcelableExtra(Intent.ExtraStream) ?? intent.Data)?.ToString() }.Where(s => s != null));
    }
}
