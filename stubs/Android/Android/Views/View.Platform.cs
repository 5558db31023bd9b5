// Stand-in of android.view.View and ViewGroup (the part that 002 uses: a renderer is a view group
// that draws its children; the decor view keeps the system UI flags).
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public partial class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public StatusBarVisibility SystemUiVisibility { get; set; }
    }

    public partial class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        protected virtual void DispatchDraw(Canvas canvas)
        {
        }
    }
}
