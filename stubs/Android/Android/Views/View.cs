// Stand-in of android.view.View: measure, layout and draw as Android runs them, touch events to the
// Touch listener, and Post/Invalidate/RequestLayout through the window (ViewRootImpl) that holds
// the view; work posted before the view is in a window runs once it is.
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public partial class View : Java.Lang.Object
    {
        readonly List<Action> pending = new List<Action>();

        public View(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public View(Android.Content.Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The attributes are ignored here, so padding stays 0, unlike Android, which reads them
        /// from the layout.
        /// </summary>
        public View(Android.Content.Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Android.Content.Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public View(Android.Content.Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
        }

        public partial class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public static partial class MeasureSpec
        {
            const int ModeMask = 3 << 30;

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);

            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
        }

        public event EventHandler<TouchEventArgs> Touch;

        public Android.Content.Context Context { get; }

        public Resources Resources => Context.Resources;

        public IViewParent Parent { get; internal set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Right { get; private set; }

        public int Bottom { get; private set; }

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        /// <summary>
        /// Android also checks that OnMeasure set a size and throws if it did not; nothing is
        /// checked here.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // An Unspecified spec gives 0 here, where Android gives the view's suggested minimum
            // size.
            SetMeasuredDimension(DefaultSize(widthMeasureSpec), DefaultSize(heightMeasureSpec));
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        public void Layout(int l, int t, int r, int b)
        {
            bool changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            // Unlike Android, a change of size calls no OnSizeChanged here.
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        public void Draw(Canvas canvas)
        {
            // Android also draws the background, foreground and scrollbars; here only OnDraw and
            // the children draw.
            OnDraw(canvas);
            DispatchDraw(canvas);
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        /// <summary>Draws the children; a plain view has none.</summary>
        protected virtual void DispatchDraw(Canvas canvas)
        {
        }

        public void RequestLayout()
        {
            switch (Parent)
            {
                case View parent: parent.RequestLayout(); break;
                case ViewRootImpl root: root.RequestLayout(); break;
            }
        }

        public void Invalidate()
        {
            switch (Parent)
            {
                case View parent: parent.Invalidate(); break;
                case ViewRootImpl root: root.Invalidate(); break;
            }
        }

        /// <summary>Invalidate from any thread: it runs on the UI thread (dropped while the view is in no window).</summary>
        public void PostInvalidate() => Root?.Post(Invalidate);

        public bool Post(Action action)
        {
            var root = Root;
            if (root != null)
                root.Post(action);
            else
                lock (pending)
                    pending.Add(action);
            return true;
        }

        /// <summary>The listener (Touch) gets the event first, as on Android; it says whether it used it.</summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            // Android calls OnTouchEvent when no listener uses the event; this stub just returns
            // false.
            var handler = Touch;
            if (handler == null)
                return false;
            var args = new TouchEventArgs(true, e);
            handler(this, args);
            return args.Handled;
        }

        internal ViewRootImpl Root => Parent switch { ViewRootImpl root => root, View parent => parent.Root, _ => null };

        internal void AttachTo(ViewRootImpl root)
        {
            Parent = root;
            lock (pending)
            {
                pending.ForEach(root.Post);
                pending.Clear();
            }
        }

        static int DefaultSize(int measureSpec) => MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(measureSpec);
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1 << 30,
        AtMost = unchecked((int)(2u << 30)),
    }
}
