// Stand-in of android.content.res.Resources: the app's strings (Resources/values/strings.xml).
namespace Android.Content.Res
{
    public partial class Resources
    {
        public string GetString(int id) => Value(id).Value;
    }
}
