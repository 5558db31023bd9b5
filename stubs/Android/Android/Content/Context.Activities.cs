// Stand-in of android.content.Context: starting activities.
namespace Android.Content
{
    public partial class Context
    {
        public virtual void StartActivity(Intent intent) => StandIn.Activities.Start(intent);
    }
}
