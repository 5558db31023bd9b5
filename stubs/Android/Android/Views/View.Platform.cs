// Stand-in of android.view.View: the system UI flags that a window's decor view keeps.
namespace Android.Views
{
    public partial class View
    {
        public StatusBarVisibility SystemUiVisibility { get; set; }
    }
}
