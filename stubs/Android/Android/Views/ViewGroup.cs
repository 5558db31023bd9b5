// Stand-in of android.view.ViewGroup: a view that holds others; here only its layout parameters.
namespace Android.Views
{
    public partial class ViewGroup : View
    {
        public ViewGroup(Android.Content.Context context) : base(context)
        {
        }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int WrapContent = -2;

            // A view here measures to the spec it is given, so the wanted size is not kept.
            public LayoutParams(int width, int height)
            {
            }
        }
    }
}
