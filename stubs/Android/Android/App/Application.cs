// Stand-in of android.app.Application: the one application context of the process.
namespace Android.App
{
    public partial class Application : Android.Content.Context
    {
        /// <summary>The application context (android.app.Application.getApplicationContext()).</summary>
        public static Android.Content.Context Context { get; } = new Application();
    }
}
