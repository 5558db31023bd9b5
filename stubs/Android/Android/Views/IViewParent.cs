// Stand-in of android.view.ViewParent: what holds a view.
namespace Android.Views
{
    public partial interface IViewParent
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }
}
