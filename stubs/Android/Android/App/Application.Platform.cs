// Stand-in of android.app.Application: the implicit intents that the application context starts.
using Android.Content;

namespace Android.App
{
    public partial class Application
    {
        public override void StartActivity(Intent intent)
        {
            if (!StandIn.Chooser.Open(intent)) base.StartActivity(intent);
        }
    }
}
