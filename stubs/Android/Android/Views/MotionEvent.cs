// Stand-in of android.view.MotionEvent: one touch of one finger, with its time (ms, as
// SystemClock.uptimeMillis) so that a VelocityTracker can tell speed.
namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    public enum MetaState
    {
        None = 0,
    }

    public sealed partial class MotionEvent : Java.Lang.Object
    {
        float x, y;

        MotionEvent()
        {
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaState metaState)
            => new MotionEvent { EventTime = eventTime, Action = action, x = x, y = y };

        public MotionEventActions Action { get; private set; }

        public long EventTime { get; private set; }

        public float GetX() => x;

        public float GetY() => y;
    }
}
