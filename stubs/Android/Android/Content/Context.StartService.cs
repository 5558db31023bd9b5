// Stand-in of android.content.Context: starting services.
namespace Android.Content
{
    public partial class Context
    {
        public void StartService(Intent service) => StandIn.Services.Start(service);
    }
}
