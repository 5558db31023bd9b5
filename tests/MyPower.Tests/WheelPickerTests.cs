/*
 * Drives the WheelPicker view with no app around it. Show lays it out in a 720 by 1280 window and
 * draws one frame, Touch sends a timed touch path, and RunFrames lets scrolling settle before the
 * checks. Items builds text items such as a0 to a9, given as one list for a single wheel or as a
 * list of lists for several. The tests cover dragging, flinging, touches between wheels, selection
 * set in code or clamped by a list change, drawing without selection lines or a licence, and
 * parsing of item heights and widths.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using Android.App;
using Android.Util;
using Android.Views;
using Valvonix;
using Valvonix.WheelPickerCore;
using Xunit;

namespace MyPower.Tests
{
    public class WheelPickerTests
    {
        /// <summary>
        /// Item i is prefix followed by i, so a different prefix keeps one wheel's drawn texts
        /// apart from another's.
        /// </summary>
        static List<object> Items(int n, string prefix = "a") => Enumerable.Range(0, n).Select(i => (object)(prefix + i)).ToList();

        static ViewRootImpl Show(WheelPicker picker)
        {
            var window = new ViewRootImpl(picker, 720, 1280);
            window.DoFrame();
            return window;
        }

        // Down at the first point, up at the last; times in ms.
        static void Touch(View view, float x, params (long Time, float Y)[] path)
        {
            // A two-point path sends no Move, and a one-point path sends only Down. Every point
            // shares x, so each path is vertical.
            for (int i = 0; i < path.Length; i++)
                view.DispatchTouchEvent(MotionEvent.Obtain(0, path[i].Time, i == 0 ? MotionEventActions.Down : i == path.Length - 1 ? MotionEventActions.Up : MotionEventActions.Move, x, path[i].Y, MetaState.None));
        }

        [Fact]
        public void DragSelectsTheSettledItemAndRunsTheCommand()
        {
            var picker = new WheelPicker(Application.Context) { ItemsSource = new List<IList<object>> { Items(10), Items(10) } };
            var window = Show(picker);
            WheelChangedEventArgs got = null;
            object ran = null;
            picker.SelectedItemIndexChanged += (s, e) => got = e;
            picker.SelectedItemIndexChangedCommand = new Xamarin.Forms.Command(o => ran = o);
            // The drag starts halfway down, at x 540 of 720, which the assertions expect to fall
            // on the second of the two wheels.
            float y = picker.Height / 2f;
            // The finger moves up 80 pixels in 200 ms and then holds still until 600 ms, so the
            // last move ends 400 ms before the lift.
            Touch(picker, 540, (0, y), (100, y - 40), (200, y - 80), (600, y - 80));
            window.RunFrames();
            Assert.Equal(1, got.WheelIndex);
            Assert.True(got.SelectedItemIndex > 0);
            Assert.Equal(picker.SelectedItemsIndex[1], got.SelectedItemIndex);
            // The command's parameter is expected to be a (wheel, index, all indexes) tuple, and
            // the cast throws if it is not.
            var (wheel, index, _) = ((int, int, IList<int>))ran;
            Assert.Equal((1, got.SelectedItemIndex), (wheel, index));
        }

        [Fact]
        public void FlingRunsOnToTheLastItem()
        {
            var picker = new WheelPicker(Application.Context) { ItemsSource = Items(20) };
            var window = Show(picker);
            WheelChangedEventArgs got = null;
            picker.SelectedItemIndexChanged += (s, e) => got = e;
            float y = picker.Height / 2f;
            // The finger moves 100 pixels in 20 ms and lifts at the same moment, a fling expected
            // to run past the end of 20 items and stop on the last, index 19.
            Touch(picker, 100, (0, y), (10, y - 50), (20, y - 100), (20, y - 100));
            window.RunFrames();
            Assert.Equal(19, got.SelectedItemIndex);
            Assert.Equal(19, picker.SelectedItemIndex);
        }

        [Fact]
        public void TouchBetweenTheWheelsMovesNoWheel()
        {
            var picker = new WheelPicker(Application.Context) { ItemsSource = new List<IList<object>> { Items(10), Items(10) } };
            var window = Show(picker);
            WheelChangedEventArgs got = null;
            picker.SelectedItemIndexChanged += (s, e) => got = e;
            var before = picker.SelectedItemsIndex;
            float y = picker.Height / 2f;
            // A tap without movement at x 100 comes first, then a drag at the horizontal middle
            // with later times so event times keep rising; neither is expected to move a wheel.
            Touch(picker, 100, (0, y), (50, y));
            Touch(picker, picker.Width / 2f, (1000, y), (1100, y - 40), (1200, y - 80), (1600, y - 80));
            window.RunFrames();
            Assert.Null(got);
            Assert.Equal(before, picker.SelectedItemsIndex);
        }

        [Fact]
        public void WithoutSelectionLinesTheMiddleItemIsDrawnSelected()
        {
            // Color(0) has every channel at zero; the check is only that a0, the item selected by
            // default, is among the drawn texts.
            var picker = new WheelPicker(Application.Context) { ItemsSource = Items(5), ShowSelectionLines = false, ItemTextColor = new Android.Graphics.Color(0) };
            var window = Show(picker);
            Assert.Contains(window.LastFrame.Drawn, d => d.Text == "a0");
        }

        [Fact]
        public void SelectingInCodeClampsAndRaisesPropertyChangedOnly()
        {
            var picker = new WheelPicker(Application.Context) { ItemsSource = Items(10) };
            var window = Show(picker);
            var raised = new List<string>();
            picker.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            picker.SelectedItemIndexChanged += (s, e) => raised.Add("SelectedItemIndexChanged");
            // 99 is past the end of ten items and comes back as 9; setting it in code raises these
            // two property changes in this order and no SelectedItemIndexChanged.
            picker.SelectedItemIndex = 99;
            window.RunFrames();
            Assert.Equal(9, picker.SelectedItemIndex);
            Assert.Equal(new[] { "SelectedItemsIndex", "SelectedItemIndex" }, raised);
        }

        [Fact]
        public void ListChangeClampsTheSelection()
        {
            var items = new ObservableCollection<object>(Items(5));
            // No Show is needed: with the selection at 4, removing the last two items leaves
            // three, and the selection clamps to 2.
            var picker = new WheelPicker(Application.Context) { ItemsSource = items, SelectedItemIndex = 4 };
            items.RemoveAt(4);
            items.RemoveAt(3);
            Assert.Equal(2, picker.SelectedItemIndex);
        }

        [Fact]
        public void WithoutALicenceTheTrialMarkIsDrawn()
        {
            // No licence is set, so the drawn texts are expected to include TRIAL.
            var window = Show(new WheelPicker(Application.Context) { ItemsSource = Items(3) });
            Assert.Contains(window.LastFrame.Drawn, d => d.Text == "TRIAL");
        }

        [Fact]
        public void ItemHeightsAndItemWidthsAreParsed()
        {
            // The attribute set is parsed from XML in the res-auto namespace, and 40dp is expected
            // back as 40, not converted to pixels.
            var attrs = Xml.AsAttributeSet(XmlReader.Create(new StringReader("<WheelPicker xmlns:app='http://schemas.android.com/apk/res-auto' app:itemHeights='40dp' />")));
            var picker = new WheelPicker(Application.Context, attrs) { ItemsSource = new List<IList<object>> { Items(3), Items(3, "z") }, ItemWidths = "50 *" };
            var window = Show(picker);
            Assert.Equal(40, picker.ItemHeights[0]);
            // "50 *" gives the first wheel 50 dp, which in pixels is 50 times the display density,
            // and every drawn text starting with a must begin left of that. The second wheel uses
            // z so its texts are left out of the check.
            float firstWidth = 50 * picker.Resources.DisplayMetrics.Density;
            Assert.All(window.LastFrame.Drawn.Where(d => d.Text?.StartsWith("a") == true), d => Assert.True(d.X < firstWidth));
        }
    }
}
