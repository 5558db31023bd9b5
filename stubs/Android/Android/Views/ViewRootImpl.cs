// Stand-in of android.view.ViewRootImpl: the window that puts a view on the phone's screen. It is
// the view's parent and its UI thread's queue: the thread that runs its frames is the UI thread.
// Each frame runs the work posted so far (View.Post, PostInvalidate), then measures and lays out
// the view if asked and draws it on a recording Canvas (LastFrame) if invalidated.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Android.Graphics;

namespace Android.Views
{
    public sealed partial class ViewRootImpl : IViewParent
    {
        const int FrameMillis = 16;
        readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        readonly int width, height;
        bool layoutRequested = true, drawRequested = true;

        /// <summary>Shows view on a screen of width x height px: full width, as tall as it wants up to height.</summary>
        public ViewRootImpl(View view, int width, int height)
        {
            View = view;
            this.width = width;
            this.height = height;
            view.AttachTo(this);
        }

        public View View { get; }

        /// <summary>What the last frame drew.</summary>
        public Canvas LastFrame { get; private set; }

        // Nothing above the window takes touches away from it.
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
        }

        internal void Post(Action action) => queue.Enqueue(action);

        internal void RequestLayout() => layoutRequested = true;

        internal void Invalidate() => drawRequested = true;

        /// <summary>Runs one frame; false if it found nothing to do.</summary>
        public bool DoFrame()
        {
            bool worked = false;
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var action); n--, worked = true)
                action();
            if (layoutRequested)
            {
                layoutRequested = false;
                View.Measure(View.MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.AtMost));
                View.Layout(0, 0, View.MeasuredWidth, View.MeasuredHeight);
                drawRequested = worked = true;
            }
            if (drawRequested)
            {
                drawRequested = false;
                var canvas = new Canvas(View.Width, View.Height);
                View.Draw(canvas);
                LastFrame = canvas;
                worked = true;
            }
            return worked;
        }

        /// <summary>Runs frames, one each 16 ms, until none has had anything to do for quietMillis.</summary>
        public void RunFrames(int quietMillis = 1000)
        {
            var quiet = Stopwatch.StartNew();
            while (quiet.ElapsedMilliseconds < quietMillis)
            {
                if (DoFrame())
                    quiet.Restart();
                Thread.Sleep(FrameMillis);
            }
        }
    }
}
