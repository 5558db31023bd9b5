/*
 * Holds the state behind a scrolling wheel picker: the item list and its selection, layout bounds
 * and item anchor X, fling and scroll helpers, and pooled views and slots. Replacing Items cancels
 * pending work, resets the selection to -1 and moves the change subscription to the new list. When
 * the list raises a change, the selection is clamped back into range and OnSelectionChanged fires.
 * SetBounds and the Alignment setter keep ItemX in step with the current layout.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Valvonix.WheelPickerCore;

namespace Licensing
{
    internal sealed class WheelPickerState : IDisposable
    {
        public int ScrollOffset;
        public readonly OverScroller Scroller;
        public readonly VelocityTracker Velocity;
        /// <summary>
        /// Cancelled whenever the item list is swapped and on Dispose.
        /// </summary>
        public CancellationTokenSource Cancellation = new CancellationTokenSource();
        public Action OnSelectionChanged;
        public int FlingMinimum;
        public int FlingMaximum;
        public float Spacing;
        public float Deceleration;
        public bool IsFlinging;

        private WheelItemAlign alignment;
        private int selectedIndex;
        private IList<object> items;

        /// <summary>
        /// Only this property recomputes ItemX; setting ItemAlign does not.
        /// </summary>
        public WheelItemAlign Alignment
        {
            get { return alignment; }
            set { alignment = value; UpdateItemX(); }
        }

        public WheelItemAlign ItemAlign { get; set; }

        public float ItemX { get; private set; }

        public Rect Bounds { get; } = new Rect();

        public Rect Margin { get; } = new Rect();

        public float CenterX2 { get; private set; }

        public bool IsSnapping { get; set; }

        public Valvonix.WheelPicker.ItemSlot[] Cells { get; private set; }

        /// <summary>
        /// Clamps into [0, Count-1]: 7 with 5 items gives 4, and an empty list gives Max(-1, 0) =
        /// 0. Reading items.Count throws if Items is null.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                int index = Math.Min(value, items.Count - 1);
                index = Math.Max(index, 0);
                selectedIndex = Position = index;
            }
        }

        public int Position { get; private set; }

        public IList<object> Items
        {
            get { return items; }
            set { SetItems(value); }
        }

        /// <summary>
        /// Unlike SelectedIndex, this is null-safe and yields 0.
        /// </summary>
        public int ItemCount => Items?.Count ?? 0;

        public Dictionary<int, View> ViewCache { get; } = new Dictionary<int, View>();

        public Stack<View> RecycledViews { get; } = new Stack<View>();

        public WheelPickerState(Context context, int cellCount)
        {
            Scroller = new OverScroller(context);
            Velocity = VelocityTracker.Obtain();
            AllocateCells(cellCount);
        }

        /// <summary>
        /// Replaces the whole array with fresh slots; previous slots are dropped.
        /// </summary>
        public void AllocateCells(int count)
        {
            Cells = new Valvonix.WheelPicker.ItemSlot[count];
            for (int i = 0; i < count; i++)
            {
                Cells[i] = new Valvonix.WheelPicker.ItemSlot();
            }
        }

        public bool IsValidIndex(int index)
        {
            return items != null && index >= 0 && index < items.Count;
        }

        /// <summary>
        /// Unsubscribing stops the observed collection from holding a reference to this state
        /// through its handler.
        /// </summary>
        public void Dispose()
        {
            Cancellation.Cancel();
            if (items is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged -= OnCollectionChanged;
            }
        }

        /// <summary>
        /// Writes the fields directly, so the -1 selection bypasses the clamping setter.
        /// </summary>
        private void SetItems(IList<object> value)
        {
            if (ReferenceEquals(items, value))
            {
                return;
            }
            Cancellation.Cancel();
            selectedIndex = Position = -1;
            if (items is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= OnCollectionChanged;
            }
            items = value;
            if (items is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += OnCollectionChanged;
            }
        }

        /// <summary>
        /// Events from a list that is no longer current are ignored. If Position is 4 and the count
        /// drops to 3, Position becomes 2; a Position of -1 from SetItems is clamped to 0 by the
        /// setter.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (sender != (object)items)
            {
                return;
            }
            int count = items?.Count ?? 0;
            if (Position >= count)
            {
                int last;
                Position = last = count - 1;
                SelectedIndex = last;
            }
            else
            {
                SelectedIndex = Position;
            }
            // Called without a null check, so it must be assigned before the list changes.
            OnSelectionChanged();
        }

        public void SetBounds(Rect bounds, Rect margin)
        {
            Bounds.Set(bounds);
            // CenterX2 has to be set before UpdateItemX runs, because the centred case reads it.
            CenterX2 = Bounds.CenterX();
            Margin.Set(margin);
            UpdateItemX();
        }

        /// <summary>
        /// Margin is not used; the anchor comes from Bounds alone.
        /// </summary>
        private void UpdateItemX()
        {
            float x;
            switch (alignment)
            {
                case WheelItemAlign.Left:
                    x = Bounds.Left;
                    break;
                case WheelItemAlign.Right:
                    x = Bounds.Right;
                    break;
                default:
                    x = CenterX2;
                    break;
            }
            ItemX = x;
        }
    }
}
