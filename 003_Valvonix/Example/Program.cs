// Two wheels of a WheelPicker in a window of the phone stand-in: a finger drags the first wheel
// up by about three rows; the frames run until it settles. Prints the selection events it got
// and the texts the last frame drew (the trial mark among them).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Valvonix;

var picker = new WheelPicker(Android.App.Application.Context)
{
    ItemsSource = new List<IList<object>>
    {
        new List<object> { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" },
        new List<object> { "08:00", "09:00", "10:00", "11:00", "12:00" },
    },
    SelectedItemsIndex = new[] { 0, 2 },
};
picker.SelectedItemIndexChanged += (s, e) =>
    Console.WriteLine($"SelectedItemIndexChanged: wheel {e.WheelIndex}, item {e.SelectedItemIndex}");

var window = new ViewRootImpl(picker, 720, 1280);
window.RunFrames();

// The drag: down on the first wheel, up in steps, a pause, then the finger lifts.
float x = 100, y = picker.Height / 2f, row = picker.Height / 7f;
MotionEvent Touch(MotionEventActions action, long time, float dy) => MotionEvent.Obtain(0, time, action, x, y - dy, MetaState.None);
picker.DispatchTouchEvent(Touch(MotionEventActions.Down, 0, 0));
for (int i = 1; i <= 10; i++)
    picker.DispatchTouchEvent(Touch(MotionEventActions.Move, i * 30, i * 0.27f * row));
picker.DispatchTouchEvent(Touch(MotionEventActions.Up, 800, 2.7f * row));
window.RunFrames();

Console.WriteLine("Selected: " + string.Join(", ", picker.SelectedItemsIndex));
Console.WriteLine("Drawn: " + string.Join(" ", window.LastFrame.Drawn.Where(d => d.Text != null).Select(d => d.Text).Distinct()));
