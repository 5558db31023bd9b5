/*
 * Draws one or more side-by-side vertical wheels of items on an Android View and lets the user
 * drag, fling or programmatically spin each wheel to choose an item. Properties set the look and
 * layout and load items, with one WheelPickerState per column. OnMeasure and OnLayout compute the
 * shared item height, the column rectangles, the vertical middle and the selection band, and
 * OnDraw reads all of these, so layout must run before drawing. OnDraw turns each wheel's scroll
 * offset into item indices and reuses item views through per-wheel caches. It can bend items onto
 * a cylinder, and it draws each item twice, once clipped inside the selection band and once
 * outside it. Touch and Spin move the offset; a background loop then follows the scroller, snaps
 * to the nearest item, stores the selection and posts SelectedItemIndexChanged and the command on
 * the UI thread.
 */
using System;
using System.Windows.Input;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Linq;
using Licensing;
using System.Globalization;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Valvonix.WheelPickerCore;

namespace Valvonix
{
	[Register("valvonix.WheelPicker")]
	[DesignTimeVisible(true)]
	public partial class WheelPicker : View, System.ComponentModel.INotifyPropertyChanged
	{
		public const string LogTag = nameof(WheelPicker);
		/// <summary>
		/// Lower bound for VisibleItemCount, and also the number of extra slots in
		/// _displayedIndices: one item just past each visible edge.
		/// </summary>
		private const int WheelItemsCount = 2;
		private const int DefaultRelativeInitialOffsetIndex = 10000;
		const int DefaultSnapVelocityDpPerSecond = 5000;
		const int DefaultOffsetIndex = 0;

		/// <summary>
		/// indices of the currently displayed items in the visible draw canvas
		/// max possible index count is: VisibleItemCount + 2
		/// </summary>
		private int[] _displayedIndices;
		/// <summary>
		/// Font height (bottom minus top of the paint's metrics); it is the base item height when
		/// no wheel has a fixed height from ItemHeights.
		/// </summary>
		private float _maxTextHeight;
		/// <summary>
		/// Common item height in px. OnMeasure computes it from the text height, then
		/// UpdateItemsSize recomputes it from the laid-out height divided by VisibleItemCount.
		/// Fixed-height wheels can only raise it.
		/// </summary>
		private float _maxItemHeight;
		/// <summary>
		/// Half the display height. It is the radius for the curved projection and the distance at
		/// which fading items reach zero alpha.
		/// </summary>
		private float _maxWheelHeight;
		/// <summary>
		/// Vertical centre of the display rect; the selected item is drawn at this y.
		/// </summary>
		private float _wheelMiddleY;
		float _horizontalSpaceBetweenWheels;
		float _verticalSpaceBetweenItems;
		Android.Graphics.Color _itemTextSelectedColor;
		Android.Graphics.Color _itemTextColor;
		float _itemTextSize;
		private bool _showSelectionLines;
		float _selectionLinesThickness;
		Android.Graphics.Color _selectionLinesColor;
		private bool _hasFadingItems;
		private bool _isCurved;
		WheelItemAlign _itemGravity;

		[Browsable(true)]
		public bool EnableTrace { get; set; }

		[Browsable(true)]
		public string ItemWidths { get; set; }

		public event EventHandler<WheelChangedEventArgs> SelectedItemIndexChanged;
		public event PropertyChangedEventHandler PropertyChanged;

		[Browsable(true)]
		public ICommand SelectedItemIndexChangedCommand { get; set; }

		/// <summary>
		/// Number of wheels in the widget
		/// </summary>
		public int WheelsCount => _wheels.Count;

		/// <summary>
		/// One state per column, kept in left-to-right order. The position in this list is also
		/// stored in each wheel's ScrollOffset and passed to templates and events.
		/// </summary>
		private readonly List<WheelPickerState> _wheels = new List<WheelPickerState>();

		/// <summary>
		/// Shared paint. It gives the built-in TextViews their size and typeface and supplies the
		/// font metrics, and it is reused to draw selection lines, the watermark and trace frames,
		/// so its Color, TextSize and Style are overwritten while drawing.
		/// </summary>
		private readonly Android.Graphics.Paint _textPaint = new Android.Graphics.Paint(PaintFlags.AntiAlias | PaintFlags.Dither | PaintFlags.LinearText);
		private readonly Android.Graphics.Camera _camera = new Android.Graphics.Camera();

		/// <summary>
		/// Scratch matrices rebuilt for each item in CreateAndMeasureItemView; the combined result
		/// is copied into the item's slot.
		/// </summary>
		private readonly Matrix _matrixArc = new Matrix();
		private readonly Matrix _matrixSelected = new Matrix();

		private readonly RectF _topSelectionLine = new RectF();
		private readonly RectF _bottomSelectionLine = new RectF();
		private readonly RectF _selectionArea = new RectF();
		private readonly RectF _tmpRectF = new RectF();
		private readonly Rect _displayRect = new Rect();
		private readonly RectF _clipRectF = new RectF();
		private readonly Matrix _tmpMatrix = new Matrix();

		/// <summary>
		/// Placeholder fling limits in px per second; Initialize replaces them with the device's
		/// ViewConfiguration values.
		/// </summary>
		private int _touchMinVelocity = 50;
		private int _touchMaxVelocity = 8000;

		/// <summary>
		/// The minimum value of the distance between the Wheel's displacement.
		/// If less than this value, it is considered as a click 
		/// </summary>
		private int _touchScaledMinDetectionSlope = 4;

		///<summary>Create new instance of WheelPicker.</summary>
		[Preserve(Conditional = true)]
		public WheelPicker(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		///<summary>Create new instance of WheelPicker.</summary>
		[Preserve(Conditional = true)]
		public WheelPicker(Context context) : base(context)
		{
			Initialize(context);
		}

		///<summary>Create new instance of WheelPicker.</summary>
		[Preserve(Conditional = true)]
		public WheelPicker(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(context, attrs);
		}

		///<summary>Create new instance of WheelPicker.</summary>
		[Preserve(Conditional = true)]
		public WheelPicker(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Initialize(context, attrs, defStyleAttr);
		}

		///<summary>Create new instance of WheelPicker.</summary>
		[Preserve(Conditional = true)]
		public WheelPicker(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
			Initialize(context, attrs, defStyleAttr, defStyleRes);
		}

		/// <summary>
		/// Initialize the wheel picker from the the attributes and with default values
		/// </summary>
		private void Initialize(Context context, IAttributeSet attrs = null, int defStyleAttr = 0, int defStyleRes = 0)
		{
			// Reads every styled attribute, loads the items, then takes touch thresholds from
			// ViewConfiguration and attaches the touch handler. Every constructor except the JNI
			// one runs it.
			_textPaint.SetStyle(Paint.Style.Fill);
			_textPaint.SubpixelText = true;

			// With no explicit style resource, the library's WheelPickerStyle supplies the
			// defaults.
			if (defStyleRes == 0)
				defStyleRes = WheelPickerCore.Resource.Style.WheelPickerStyle;

			// With an attribute set, XML attributes, the theme attribute and the style are merged;
			// without one, only the style resource is read.
			using (var typedArray = attrs != null
				? context.ObtainStyledAttributes(attrs, WheelPickerCore.Resource.Styleable.WheelPicker, defStyleAttr, defStyleRes)
				: context.ObtainStyledAttributes(defStyleRes, WheelPickerCore.Resource.Styleable.WheelPicker))
            {
                EnableTrace = typedArray.GetBoolean(WheelPickerCore.Resource.Styleable.WheelPicker_enableTrace, false);
                // The setter throws below 2 and rounds even counts up, so the style must supply a
                // valid count. No wheels exist yet, so no cells are allocated here; each wheel
                // gets its count later when ItemsSourceMulti creates it.
                VisibleItemCount = typedArray.GetInt(WheelPickerCore.Resource.Styleable.WheelPicker_visibleItemCount, 0);
                _horizontalSpaceBetweenWheels = typedArray.GetDimensionPixelSize(WheelPickerCore.Resource.Styleable.WheelPicker_horizontalSpaceBetweenWheels, 0);
                _verticalSpaceBetweenItems = typedArray.GetDimensionPixelSize(WheelPickerCore.Resource.Styleable.WheelPicker_verticalSpaceBetweenItems, 0);
                _isCurved = typedArray.GetBoolean(WheelPickerCore.Resource.Styleable.WheelPicker_isCurved, true);

                _itemTextColor = new Android.Graphics.Color(typedArray.GetColorStateList(WheelPickerCore.Resource.Styleable.WheelPicker_wp_itemTextColor).DefaultColor);
                _itemTextSelectedColor = new Android.Graphics.Color(typedArray.GetColorStateList(WheelPickerCore.Resource.Styleable.WheelPicker_selectedItemTextColor).DefaultColor);
                // The pixel size is turned back into density units because the ItemTextSize setter
                // converts its value with SpToPx.
                ItemTextSize = PxToDp(typedArray.GetDimensionPixelSize(WheelPickerCore.Resource.Styleable.WheelPicker_itemTextSize, 0));
                ItemAlign = (WheelItemAlign)typedArray.GetInt(WheelPickerCore.Resource.Styleable.WheelPicker_itemAlign, 0);

                Gravity = (GravityFlags)typedArray.GetInt(WheelPickerCore.Resource.Styleable.WheelPicker_android_gravity, 0);

                ItemWidths = typedArray.GetString(WheelPickerCore.Resource.Styleable.WheelPicker_itemWidths);
                // Runs before any wheel exists, so the ItemAligns setter logs a count warning for
                // a non-empty list and applies nothing. Both stored lists are applied when
                // ItemsSourceMulti builds the wheels.
                ItemAligns = ParseItemAligns(typedArray.GetString(WheelPickerCore.Resource.Styleable.WheelPicker_itemAligns));
                ItemHeights = ParseItemHeights(typedArray.GetString(WheelPickerCore.Resource.Styleable.WheelPicker_itemHeights));

                _hasFadingItems = typedArray.GetBoolean(WheelPickerCore.Resource.Styleable.WheelPicker_fadingItems, true);

                _showSelectionLines = typedArray.GetBoolean(WheelPickerCore.Resource.Styleable.WheelPicker_showSelectionLines, true);
                _selectionLinesColor = new Android.Graphics.Color(typedArray.GetColorStateList(WheelPickerCore.Resource.Styleable.WheelPicker_selectionLinesColor).DefaultColor);
                _selectionLinesThickness = typedArray.GetDimensionPixelSize(WheelPickerCore.Resource.Styleable.WheelPicker_selectionLinesThickness, 0);

                // An items resource id of 0 means the attribute is absent, so a built-in array is
                // used.
                var idData = typedArray.GetResourceId(WheelPickerCore.Resource.Styleable.WheelPicker_itemsSource, 0);
                if (idData == 0)
                    idData = WheelPickerCore.Resource.Array.wheelDefaultItems2;

                // AssignItemsFromRes returns false only when the typed array could not be
                // obtained; the second built-in array is then tried.
                if (!AssignItemsFromRes(idData))
					AssignItemsFromRes(WheelPickerCore.Resource.Array.wheelDefaultItems);

				// -1 is stored as the first wheel's selection when the attribute is absent; the
				// setter does nothing if no wheels were created.
				SelectedItemIndex = typedArray.GetInt(WheelPickerCore.Resource.Styleable.WheelPicker_selectedItem, -1);

				typedArray.Recycle();
            }

			var configuration = ViewConfiguration.Get(Context);

			_touchMinVelocity = configuration.ScaledMinimumFlingVelocity;
			_touchMaxVelocity = configuration.ScaledMaximumFlingVelocity;
			// Half the system touch slop is the vertical distance a finger must travel before
			// HandleActionMove treats the gesture as a drag.
			_touchScaledMinDetectionSlope = configuration.ScaledTouchSlop / 2;

			// The touch handler is attached last, after the wheels and thresholds are ready.
			SetUpListeners();
		}

		#region Public interfaces

		///<summary>Get or set the empty space between wheels.</summary>
		[Browsable(true)]
		public float HorizontalSpaceBetweenWheels
		{
			get => _horizontalSpaceBetweenWheels;
			set
			{
				_horizontalSpaceBetweenWheels = value;
				RequestLayout();
			}
		}

		///<summary>Get or set the empty space between items.</summary>
		[Browsable(true)]
		public float VerticalSpaceBetweenItems
		{
			get => _verticalSpaceBetweenItems;
			set
			{
				_verticalSpaceBetweenItems = value;
				RequestLayout();
			}
		}

		///<summary>Get or set the color of selected item text.</summary>
		[Browsable(true)]
		public Android.Graphics.Color ItemTextSelectedColor
		{
			get => _itemTextSelectedColor;
			set
			{
				_itemTextSelectedColor = value;
				Invalidate();
			}
		}

		///<summary>Get or set the color of unselected items text.</summary>
		[Browsable(true)]
		public Android.Graphics.Color ItemTextColor
		{
			get => _itemTextColor;
			set
			{
				_itemTextColor = value;
				Invalidate();
			}
		}

		///<summary>Get or set the size of item text in sp.</summary>
		[Browsable(true)]
		public float ItemTextSize
		{
			get => _itemTextSize;
			set
			{
				_itemTextSize = value;
				// SpToPx truncates to whole pixels. The font metrics are refreshed so
				// _maxTextHeight and the next measure use the new size.
				_textPaint.TextSize = SpToPx(value);

				UpdateFontMetrics();
				RequestLayout();
			}
		}

		[Browsable(true)]
		public Android.Graphics.Typeface ItemTextTypeface
		{
			get => _textPaint.Typeface;
			set
			{
				_textPaint.SetTypeface(value);
				UpdateFontMetrics();
				RequestLayout();
			}
		}

		///<summary>Get or set whether draw the lines beside selected item.</summary>
		[Browsable(true)]
		public bool ShowSelectionLines
		{
			get => _showSelectionLines;
			set
			{
				_showSelectionLines = value;
				// The lines are placed from the current _wheelMiddleY and _maxItemHeight, which
				// only hold real values after layout.
				UpdateAreaSelectionLines();
				Invalidate();
			}
		}

		///<summary>Get or set the thickness of line above and below selected item. in px.</summary>
		[Browsable(true)]
		public float SelectionLinesThickness
		{
			get => _selectionLinesThickness;
			set
			{
				_selectionLinesThickness = value;
				UpdateAreaSelectionLines();
				Invalidate();
			}
		}

		///<summary>Get or set the color of line above and below selected item.</summary>
		[Browsable(true)]
		public Android.Graphics.Color SelectionLinesColor
		{
			get => _selectionLinesColor;
			set
			{
				_selectionLinesColor = value;
				Invalidate();
			}
		}

		///<summary>Get or set whether or not items should fade out going to the edges <br/> instead of just fully disappearing.</summary>
		[Browsable(true)]
		public bool HasFadingItems
		{
			get => _hasFadingItems;
			set
			{
				_hasFadingItems = value;
				Invalidate();
			}
		}

		///<summary>Get or set whether items should be drawn along a curved path away from the center.</summary>
		[Browsable(true)]
		public bool IsCurved
		{
			get => _isCurved;
			set
			{
				_isCurved = value;
				RequestLayout();
			}
		}

		///<summary>Set the gravity for all wheels.</summary>
		[Browsable(true)]
		public GravityFlags Gravity
		{
			set
			{
				// Only the exact values Right and CenterHorizontal are matched, so combined flags
				// such as Right|CenterVertical fall back to Left. ItemAlign places a column's
				// content box inside its cell when ItemWidths is set; Alignment separately places
				// each item view within the column.
				_itemGravity = value switch
				{
					GravityFlags.Right => WheelItemAlign.Right,
					GravityFlags.CenterHorizontal => WheelItemAlign.Center,
					_ => WheelItemAlign.Left,
				};
				_wheels.ForEach(UpdateItemAlign);
				RequestLayout();
			}
		}

		///<summary>Set the gravity for each wheel.</summary>
		[Browsable(true)]
		public IList<GravityFlags> Gravities
		{
			set
			{
				if (value != null)
				{
					// A null list is ignored; a list whose length differs from the wheel count
					// throws before any wheel is changed.
					if (value.Count != _wheels.Count)
						throw new ArgumentException("Gravities list must be equal to wheel's count");

					for (var i = 0; i < _wheels.Count; i++)
					{
						var gravityFlag = value[i];
						var wheel = _wheels[i];
						wheel.ItemAlign = gravityFlag switch
						{
							GravityFlags.Right => WheelItemAlign.Right,
							GravityFlags.CenterHorizontal => WheelItemAlign.Center,
							_ => WheelItemAlign.Left,
						};
					}

					RequestLayout();
				}
			}
		}

		public IList<bool> IsWheelCircular
		{
			set
			{
				// The list is kept for wheels created later, and missing entries mean false.
				// Offsets are recomputed because circular wheels position their items around index
				// 10000.
				ItemsWheelsCircular = value;
				for (int i = 0; i < _wheels.Count; i++)
				{
					_wheels[i].IsSnapping = value?.Skip(i).FirstOrDefault() ?? false;
				}
				UpdateItemIndex();
				RequestLayout();
			}
		}

		IList<double> _itemHeights;
		[Browsable(false)]
		public IList<double> ItemHeights
		{
			get => _itemHeights;
			set
			{
				_itemHeights = value;
				for (int i = 0; i < _wheels.Count; i++)
				{
					var wheel = _wheels[i];
					// Heights are in dp. A positive entry marks the wheel as fixed-height and
					// converts it to px (48 dp at density 2 gives 96 px). A missing or zero entry
					// takes the shared _maxItemHeight.
					var height = value?.Skip(i).FirstOrDefault() ?? 0;

					wheel.IsFlinging = height >= double.Epsilon;
					wheel.Deceleration = wheel.IsFlinging ? DpToPx((float)height) : _maxItemHeight;
				}
			}
		}


		///<summary>Get or set the alignment of each wheel individually, using WheelItemAlign enum value.</summary>
		[Browsable(true)]
		public IList<WheelItemAlign> Alignments
		{
			set
			{
				if (value != null)
				{
					// Wheels without a matching entry get the enum's default value.
					for (var i = 0; i < _wheels.Count; i++)
						_wheels[i].ItemAlign = value.Skip(i).FirstOrDefault();
					RequestLayout();
				}
			}
		}

		WheelItemAlign _itemAlign;

		///<summary>Get or set the alignment of items, using WheelItemAlign enum value.</summary>
		[Browsable(true)]
		public WheelItemAlign ItemAlign
		{
			get => _itemAlign;
			set
			{
				// Overwrites the Alignment of every wheel, replacing any per-wheel values set
				// through ItemAligns.
				var align = _itemAlign = value;
				_wheels.ForEach(w => w.Alignment = align);
				Invalidate();
			}
		}

		IList<WheelItemAlign> _itemAligns;
		///<summary>
		/// Get or set the alignment of each wheel's items, using WheelItemAlign enum value.
		/// </summary>
		[Browsable(true)]
		public IList<WheelItemAlign> ItemAligns
		{
			get => _itemAligns;
			set
			{
				_itemAligns = value;
				if (value != null)
				{
					if (value.Count != _wheels.Count)
						Android.Util.Log.Warn(LogTag, $"{nameof(ItemAligns)} list (count:{value.Count}) should be equal to wheel's count ({_wheels.Count}).");

					// Only the first min(wheels, entries) wheels are changed; a count mismatch
					// only logs a warning.
					for (var i = 0; i < Math.Min(_wheels.Count, value.Count); i++)
						_wheels[i].Alignment = value[i];

					Invalidate();
				}
			}
		}

		int _visibleItemCount;
		int _halfVisibleItemCount;

		/// <summary>
		/// Get or set the value of visible items.
		/// Make it odd, such 5 or 7 by compatible with initial design & visually
		/// </summary>
		[Browsable(true)]
		public int VisibleItemCount
		{
			get => _visibleItemCount;
			set
			{
				// Example: 1 throws, 4 becomes 5 (half 2, seven index slots), and 7 stays 7 (half
				// 3, nine slots).
				if (value < WheelItemsCount)
				{
					throw new ArithmeticException("VisibleItemCount must be greater than " + WheelItemsCount);
				}

				if (value % 2 == 0)
				{
					++value;
				}

				// Two extra slots so OnDraw can record the item just above and just below the
				// visible ones.
				_displayedIndices = new int[value + WheelItemsCount];

				_visibleItemCount = value;
				// Integer half of an odd count: the number of items shown above and below the
				// selected one.
				_halfVisibleItemCount = value / 2;

				foreach (var wheel in _wheels)
				{
					wheel.AllocateCells(value);
				}

				RequestLayout();
			}
		}

		/// <summary>
		/// Get or set the current selected item index of the first wheel.
		/// </summary>
		[Browsable(true)]
		public int SelectedItemIndex
		{
			// First() on an empty list throws InvalidOperationException, so reading this before
			// any wheel exists throws.
			get => SelectedItemsIndex.First();
			set
			{
				var idx = SelectedItemsIndex;
				// Without wheels the value is dropped. Otherwise the whole index list is written
				// back so that validation and offset updates happen in SelectedItemsIndex. That
				// setter raises its own PropertyChanged, and this one adds a second notification
				// for SelectedItemIndex.
				if (idx.Count > 0)
				{
					bool change = idx[0] != value;
                    idx[0] = value;
					SelectedItemsIndex = idx;

					if (change)
						PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedItemIndex)));
				}
			}
		}

		///<summary>Get or set the current selected item index of each wheel.</summary>
		[Browsable(true)]
		public IList<int> SelectedItemsIndex
		{
			// Builds a new list on each read, so editing the returned list has no effect until it
			// is assigned back.
			get => _wheels.Select(w => w.SelectedIndex).ToList();
			set
			{
				if (EnableTrace)
					Android.Util.Log.Debug(LogTag, $"SelectedItemIndex set to {value}");

				// The list must have exactly one index per wheel, otherwise nothing is changed and
				// an ArgumentException is thrown.
				if (value.Count != _wheels.Count)
					throw new ArgumentException($"The number of index in {nameof(SelectedItemsIndex)} must be equal to the number of wheels");

				bool change = false;

				for (var i = 0; i < value.Count; i++)
				{
					var wheel = _wheels[i];
					if (wheel.SelectedIndex != value[i])
						change = true;

					// The offset jumps straight to the new selection without animation, and no
					// SelectedItemIndexChanged event or command is raised on this path.
					wheel.SelectedIndex = value[i];
					DoUpdateItemIndex(wheel);
				}
				Invalidate();

				if (change)
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedItemsIndex)));
			}
		}

		[Browsable(true)]
		public object ItemsSource
		{
			// Write-only: reading throws NotSupportedException.
			get => throw new NotSupportedException();
			set
			{
				//No source = empty
				if (value == null)
				{
					ItemsSourceMulti = null;
					return;
				}

				//IList<object> = one widget
				if (value is IList<object> anArray)
				{
					ItemsSourceSimple = anArray;
					return;
				}

				//Call GetEnumerator may have side-effect, so we rely on IList to avoid this and verify the first element is an IList too
				if (value is IList ar && ar.Count > 0 && ar[0] is IList<object>)
				{
					ItemsSourceMulti = ar.Cast<IList<object>>().ToList();
					return;
				}

				throw new ArgumentException($"{nameof(ItemsSource)} must be convertible to either IList<object> or IList<IList<object>>");
			}
		}

		[Browsable(false)]
		public IList<ItemFactoryDelegate> ItemsSimpleTemplates;

		public IList<object> ItemsSourceSimple
		{ 
			get => throw new NotSupportedException(); 
			// A single list becomes a one-wheel source; null clears all wheels.
			set => ItemsSourceMulti = value != null ? new List<IList<object>>() { value } : null; 
		}

		public IList<IList<object>> ItemsSourceMulti
		{
			get => throw new NotSupportedException();
			set
			{
				// The old wheels are removed from the list before they are disposed, so nothing
				// reads a disposed wheel through _wheels.
				var oldList = _wheels.ToList();
				_wheels.Clear();
				oldList.ForEach(w => w.Dispose());

				// add a new wheel for each array
				if (value != null)
				{
					int i = 0;
					foreach (var v in value)
					{
						var itemHeight = _itemHeights?.Skip(i).FirstOrDefault() ?? 0;
						// The column index goes into ScrollOffset, and i++ happens there, so the
						// later uses of i - 1 refer to this same wheel. Alignment, circularity and
						// fixed height come from the stored per-wheel lists, falling back to
						// _itemAlign, false and no fixed height.
						var wheel = new WheelPickerState(Context, _visibleItemCount)
						{
							ScrollOffset = i++,
							Items = v,
							OnSelectionChanged = OnWheelInvalidateRequired,
							Alignment = ItemAligns == null ? _itemAlign : MathExtensions.FirstOrFallback(ItemAligns.Skip(i - 1), _itemAlign),
							ItemAlign = _itemGravity,
							IsSnapping = ItemsWheelsCircular?.Skip(i - 1).FirstOrDefault() ?? false,
							IsFlinging = itemHeight >= double.Epsilon,
						};
						// A fixed-height wheel gets its height in px; any other wheel starts with
						// the current shared height, which layout later updates.
						wheel.Deceleration = wheel.IsFlinging ? DpToPx((float)itemHeight) : _maxItemHeight;

						_wheels.Add(wheel);
					}
				}

				// Any change to the items refreshes font metrics and scroll offsets and requests a
				// new layout.
				OnWheelInvalidateRequired();
			}
		}

		IList<bool> ItemsWheelsCircular { get; set; }

		#endregion

		/// <summary>
		/// Recomputes the text height and every wheel's offsets from its selection, then asks for
		/// measure and layout again.
		/// </summary>
		private void OnWheelInvalidateRequired()
		{
			UpdateFontMetrics();
			UpdateItemIndex();
			RequestLayout();
        }

		void UpdateFontMetrics()
		{
            var fontMetrics = _textPaint.GetFontMetrics();
            _maxTextHeight = fontMetrics.Bottom - fontMetrics.Top;
        }

		/// <summary>
		/// Width takes whatever the parent offers; height is computed from the item count, the item
		/// height and the spacing, then limited by the measure spec.
		/// </summary>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var widthMode = MeasureSpec.GetMode(widthMeasureSpec);
			var heightMode = MeasureSpec.GetMode(heightMeasureSpec);
			var widthSize = MeasureSpec.GetSize(widthMeasureSpec);
			var heightSize = MeasureSpec.GetSize(heightMeasureSpec);

			//Widget size
			_maxItemHeight = _maxTextHeight;
			// The tallest fixed-height wheel can raise the shared height above the text height;
			// other wheels are then forced to that shared height.
			if (_wheels.Any(w => w.IsFlinging))
			{
				var hmax = _wheels.Where(w => w.IsFlinging).Max(w => w.Deceleration);
				_maxItemHeight = Math.Max(_maxItemHeight, hmax);
            }

			//set the wheel height to maximum to fit all wheels identical
			foreach (var wheel in _wheels.Where(w => !w.IsFlinging))
			{
				wheel.Deceleration = _maxItemHeight;
			}

			var wantedWidth = widthSize;
			//wheel height is multiplied by item count and spacing between each items
			var wantedHeight = _maxItemHeight * VisibleItemCount + VerticalSpaceBetweenItems * (VisibleItemCount - 1);
			if (IsCurved)
            {
				// On a curve the content is wrapped onto a half-cylinder whose diameter is 2/π of
				// the flat length: 240 becomes ceil(152.8) = 153.
				wantedHeight = (int)Math.Ceiling(2.0f * wantedHeight / Math.PI);
			}
			if (EnableTrace)
			{
				Android.Util.Log.Debug(LogTag, $"Wheel's content size for VisibleItemCount:{VisibleItemCount} is ({wantedWidth}:{wantedHeight})");
			}

			// Padding is added after the curve factor so it is not scaled.
			wantedHeight += PaddingTop + PaddingBottom;
			if (EnableTrace)
			{
				Android.Util.Log.Debug(LogTag, $"Wheel's size is ({wantedWidth}:{wantedHeight})");
			}

			var measuredWidth = GetMeasuredSize(widthMode, widthSize, wantedWidth);
			var measuredHeight = GetMeasuredSize(heightMode, heightSize, (int)Math.Round(wantedHeight));

			SetMeasuredDimension(measuredWidth, measuredHeight);
		}

		/// <summary>
		/// Exactly returns the parent's size, AtMost returns the wanted size capped by the parent's
		/// size, and Unspecified returns the wanted size unchanged.
		/// </summary>
		private int GetMeasuredSize(MeasureSpecMode mode, int size, int wanted)
		{
			int r;
			switch (mode)
			{
				case MeasureSpecMode.Exactly:
					r = size;
					break;
				default:
					//wrap content = "at most"					
					r = wanted;
					if (mode == MeasureSpecMode.AtMost)
						r = Math.Min(r, size);
					break;
			}

			return r;
		}

		protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
			base.OnLayout(changed, left, top, right, bottom);

			// Content rect in the view's own coordinates, inset by padding.
			_displayRect.Set(PaddingLeft, PaddingTop, right - left - PaddingRight, bottom - top - PaddingBottom);

			if (EnableTrace)
				Android.Util.Log.Debug(LogTag, $"display rect: w:{_displayRect.Width()} h:{_displayRect.Height()} L:{_displayRect.Left} T:{_displayRect.Top}");

			if (_wheels.Count == 0)
				return; //nothing to draw

			var rect = new Rect();

			//wheel width weights
			if (string.IsNullOrWhiteSpace(ItemWidths))
			{
				// Equal split: width 300 with 3 wheels and 10 px gaps gives (300 - 20) / 3 = 93.33
				// px per wheel, with each left edge rounded.
				var itemw = (_displayRect.Width() - _horizontalSpaceBetweenWheels * (_wheels.Count - 1)) / _wheels.Count;
				float startx = _displayRect.Left;

				foreach (var wheel in _wheels)
				{
					rect.Set((int)Math.Round(startx), _displayRect.Top, 0, _displayRect.Bottom);
					rect.Right = (int)Math.Round(rect.Left + itemw);
					wheel.SetBounds(rect, rect);

					startx += (itemw + _horizontalSpaceBetweenWheels);
				}
			}
			else
			{
				var r = _displayRect.Width() - _horizontalSpaceBetweenWheels * (_wheels.Count - 1);
				// Tokens are separated by spaces. "Auto" is 0 for now, a plain number is a dp
				// width converted to px, "*" is weight 1, and "2*" is weight 2. Weights are stored
				// as negative values so they can be told apart from fixed widths.
				var sitem = ItemWidths.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(_ => _.Trim()).ToList();
				var wantedItemsWidth = sitem.Select(s =>
				{
					if ("Auto".Equals(s, StringComparison.InvariantCultureIgnoreCase))
                    {
						return 0.0f;
                    }
					if (!s.EndsWith("*"))
						return DpToPx(float.Parse(s, CultureInfo.InvariantCulture));
					return -(s.Length == 1 ? 1f : float.Parse(s.Substring(0, s.Length - 1), CultureInfo.InvariantCulture));
				}).ToList();

				// Each pass finds the next "Auto" entry and replaces it with the widest measured
				// text of that wheel's items. Entries past the wheel count become 0.
				for (int itemIndex; (itemIndex = sitem.FindIndex(_ => "Auto".Equals(_, StringComparison.InvariantCultureIgnoreCase))) >= 0;)
				{
					if (itemIndex < _wheels.Count)
					{
						var wheel = _wheels[itemIndex];
						var strings = wheel.Items.Select(_ => _ == null ? null : _.ToString());
						var width = 0.0f;
						foreach (var s in strings)
						{
							width = Math.Max(width, string.IsNullOrEmpty(s) ? 0 : _textPaint.MeasureText(s));
						}
						wantedItemsWidth[itemIndex] = width;
					}
					else
					{
						wantedItemsWidth[itemIndex] = 0;
					}
					// The token is cleared so FindIndex cannot find it again; that is what ends
					// the loop.
					sitem[itemIndex] = null;
                }

				// Only fixed and Auto widths (the non-negative entries) take space first; weighted
				// entries share what is left.
				var total = wantedItemsWidth.Where(i => i >= 0).Sum();
                float remaining = r - total;
				if (remaining > 0)
                {
					//calculate the width for * items
					var sumWeight = -wantedItemsWidth.Where(i => i < 0).Sum();
					// Example: r = 300 and widths "100 * 2*" at density 1 give remaining 200 and
					// sumWeight 3, so coef is 66.67 and the columns are 100, 66.67 and 133.33.
					// When no weight exists, the remainder is kept and shared as extra.
					if (sumWeight > double.Epsilon)
                    {
						var coef = remaining/sumWeight;
						for (int i = 0; i < wantedItemsWidth.Count; i++)
                        {
							var width = wantedItemsWidth[i];
							if (width < 0)
                            {
								wantedItemsWidth[i] = (-width) * coef;
                            }
                        }
						remaining = 0;
					}
                }

				//distribute remaining width over all items
				var extra = remaining / wantedItemsWidth.Count;

				// Each wheel's cell is its entry width plus the even share extra, which is
				// remaining divided by the number of entries. Wheels beyond the list get width 0
				// plus extra.
				float startx = _displayRect.Left;
				var j = 0;
				var r2 = new Rect();
				foreach (var wheel in _wheels)
				{
					var width = j < wantedItemsWidth.Count ? wantedItemsWidth[j] : 0;
					rect.Set((int)Math.Round(startx), _displayRect.Top, 0, _displayRect.Bottom);
					rect.Right = (int)Math.Round(rect.Left + width + extra);
					r2.Set(rect);
					// Gravity.Apply places a box of the entry's own width inside the full cell
					// according to the wheel's ItemAlign, writing the result back into rect; r2
					// keeps the full cell.
					Android.Views.Gravity.Apply(wheel.ItemAlign == WheelItemAlign.Left ? GravityFlags.Left : wheel.ItemAlign == WheelItemAlign.Center ? GravityFlags.CenterHorizontal : GravityFlags.Right, (int)Math.Ceiling(width), _displayRect.Height(), rect, rect);
					// Both the aligned content rect and the full cell rect are passed to the
					// wheel.
					wheel.SetBounds(rect, r2);
					startx += (width + _horizontalSpaceBetweenWheels);
					j++;
				}
			}

			// The radius and middle line are taken from the final layout height; drawing and
			// selection-line placement read them.
			_maxWheelHeight = _displayRect.Height() / 2.0f;
			_wheelMiddleY = _displayRect.Top + _maxWheelHeight;

			// Item height and selection band are recomputed from the real layout size, then cached
			// item views are measured again against their wheel's width and height.
			UpdateItemsSize();
			foreach (var wheel in _wheels)
			{
				var w = wheel.Bounds.Width();
				var h = (int)Math.Round(wheel.Deceleration);
				foreach (var item in wheel.ViewCache)
				{
					// Width is limited to the column; height is left unspecified so each view
					// reports its natural height.
					item.Value.Measure(MeasureSpec.MakeMeasureSpec(w, MeasureSpecMode.AtMost), MeasureSpec.MakeMeasureSpec(h, MeasureSpecMode.Unspecified));
				}
			}

			Invalidate();
		}

        /// <summary>
        /// The result is truncated to whole pixels.
        /// </summary>
        protected int DpToPx(float dp)
		{
			return (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, Context.Resources.DisplayMetrics);
		}

        internal int SpToPx(float sp)
        {
            return (int)TypedValue.ApplyDimension(ComplexUnitType.Sp, sp, Context.Resources.DisplayMetrics);
        }

        /// <summary>
        /// A zero or negative density is treated as 1 to avoid dividing by zero.
        /// </summary>
        internal float PxToDp(float px)
		{
			var density = Context.Resources.DisplayMetrics.Density;
			if (density < float.Epsilon)
				density = 1;
			return px / density;
		}

		///<summary>Calculates the wheel sizes based on graphic settings of the widget.</summary>
		private void UpdateItemsSize()
		{
			// Example: a 200 px display rect with 5 visible items gives 40 px per item, unless a
			// fixed-height wheel is taller.
			_maxItemHeight = _displayRect.Height() / (float)VisibleItemCount;

			if (_wheels.Any(w => w.IsFlinging))
			{
				var hmax = _wheels.Where(w => w.IsFlinging).Max(w => w.Deceleration);
				_maxItemHeight = Math.Max(_maxItemHeight, hmax);
            }

			//set the wheel height to maximum to fit all wheels identical
			foreach (var wheel in _wheels)
			{
				if (!wheel.IsFlinging)
                	wheel.Deceleration = _maxItemHeight;
			}

			UpdateAreaSelectionLines();

			// The selection band spans the full content width between the outer edges of the two
			// lines.
			_selectionArea.Set(_displayRect.Left, _topSelectionLine.Top, _displayRect.Right, _bottomSelectionLine.Bottom);

			UpdateItemIndex();
		}

		/// <summary>
		/// Places each line half an item plus half the spacing away from the middle, centred on
		/// that edge and as thick as _selectionLinesThickness. Example: middle 100, item 40,
		/// spacing 10 gives lines at 75 and 125.
		/// </summary>
		private void UpdateAreaSelectionLines()
		{
			var halfSelectionLinesThickness = _selectionLinesThickness / 2f;

			var topLineOffset = _wheelMiddleY - (_maxItemHeight / 2) - (_verticalSpaceBetweenItems / 2);
			var bottomLineOffset = _wheelMiddleY + (_maxItemHeight / 2) + (_verticalSpaceBetweenItems / 2);

			_topSelectionLine.Set(_displayRect.Left, topLineOffset - halfSelectionLinesThickness, _displayRect.Right, topLineOffset + halfSelectionLinesThickness);
			_bottomSelectionLine.Set(_displayRect.Left, bottomLineOffset - halfSelectionLinesThickness, _displayRect.Right, bottomLineOffset + halfSelectionLinesThickness);
		}

		/// <summary>
		/// Returns the view for one item: from the per-wheel template when one exists and returns
		/// non-null, otherwise from a reused or new TextView styled from the shared paint and the
		/// selected or normal color.
		/// </summary>
		private View GetView(Context context, WheelPickerState wheel, ItemSlot slot, View recycledView, bool isSelected, object text)
		{
			View view = null;
			// Templates are matched to wheels by column index; a missing or null entry falls back
			// to the TextView.
			if (ItemsSimpleTemplates?.Skip(wheel.ScrollOffset).FirstOrDefault() is ItemFactoryDelegate itemTemplate)
            {
				MeasureItem measureItem = (itemView, invalidate) =>
				{
					if (EnableTrace)
					{
						Android.Util.Log.Debug(LogTag, $"#GetView PostInvalidate for wheel #{wheel.ScrollOffset} item #{slot.GetItemIndex()} data:{text}");
					}
					// Callback for templates: it measures the view within the column width and
					// item height and lays it out clipped to both. With invalidate it marks the
					// slot dirty and posts a redraw.
					itemView.Measure(MeasureSpec.MakeMeasureSpec(wheel.Bounds.Width(), MeasureSpecMode.AtMost), MeasureSpec.MakeMeasureSpec((int)Math.Round(wheel.Deceleration), MeasureSpecMode.AtMost));
					itemView.Layout(0, 0, Math.Min(itemView.MeasuredWidth, wheel.Bounds.Width()), (int)Math.Floor(Math.Min(itemView.MeasuredHeight, wheel.Deceleration)));
					if (invalidate)
					{
						slot.SetNeedsUpdate(true);
						PostInvalidate();
					}
				};
				view = itemTemplate(context, wheel.ScrollOffset, slot.GetItemIndex(), recycledView, isSelected, text, wheel.Bounds, measureItem);
            }

			if (view == null)
			{
				if (EnableTrace)
				{
					Android.Util.Log.Debug(LogTag, $"#GetView built-in TextView for wheel #{wheel.ScrollOffset} item #{slot.GetItemIndex()} data:{text}");
				}
				// A reused view that is not a TextView is disposed, and a new TextView is created
				// instead.
				if (recycledView != null && !(recycledView is TextView))
                {
					recycledView.Dispose();
					recycledView = null;
                }
				if (recycledView is not TextView textView)
				{
					textView = new TextView(context)
					{
						Gravity = GravityFlags.CenterVertical
					};
					textView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
				}
				if (textView.Typeface != _textPaint.Typeface)
					textView.Typeface = _textPaint.Typeface;

				// Sizes are compared as whole pixels to avoid resetting the text size on float
				// differences.
				if (_itemTextSize > 0 && (int)textView.TextSize != (int)_textPaint.TextSize)
					textView.SetTextSize(ComplexUnitType.Px, _textPaint.TextSize);
				textView.SetTextColor(isSelected ? _itemTextSelectedColor : _itemTextColor);

				var s = text?.ToString();
				// The view is measured, laid out and marked dirty only when its text changes;
				// color and typeface changes alone keep the current layout.
				if (textView.Text != s)
				{
					textView.Text = s;
					textView.Measure(MeasureSpec.MakeMeasureSpec(wheel.Bounds.Width(), MeasureSpecMode.AtMost), MeasureSpec.MakeMeasureSpec((int)Math.Round(wheel.Deceleration), MeasureSpecMode.AtMost));
					textView.Layout(0, 0, Math.Min(textView.MeasuredWidth, wheel.Bounds.Width()), (int)Math.Floor(Math.Min(textView.MeasuredHeight, wheel.Deceleration)));
					slot.SetNeedsUpdate(true);
					PostInvalidate();
				}

				view = textView;
			}

			return view;
		}


		/// <summary>
		/// Draws each wheel clipped to its bounds, then the selection lines, then a watermark in
		/// trial mode.
		/// </summary>
		protected override void OnDraw(Android.Graphics.Canvas canvas)
		{
			//if no wheel or no wheel with data -> skip the canvas
			if (_wheels.Count == 0 || _wheels.All(i => i.Items == null || i.Items.Count == 0))
				return;

			canvas.GetClipBounds(_clipBounds);

			// Mapping index to element from the wheel list to the screen
			// Setting up x,y coordinates for each element

			foreach (var wheel in _wheels)
			{
				// Finds the item index at the top of the visible window. drawingStartingY is how
				// far the offset has moved past that item's exact position: offset 260 with a step
				// of 50 and half 2 gives index 3, start 1 and 10 px.
				int drawingStartingIndex = ComputeIndexAt(wheel, wheel.Spacing) - _halfVisibleItemCount;
				float drawingStartingY = wheel.Spacing - ItemOffsetAt(wheel, drawingStartingIndex + _halfVisibleItemCount);

				// Records one index above and one below the visible window. Indices invalid for
				// the wheel become -1, so non-circular wheels leave blanks past their ends.
				for (int i = drawingStartingIndex - 1; i < drawingStartingIndex + _visibleItemCount + 1; ++i)
				{
					int index = ComputeIndexAt(wheel, i);
					_displayedIndices[i - (drawingStartingIndex - 1)] = wheel.IsValidIndex(index) ? index : -1;
				}

				//reuse old views
				foreach (var deactivate in wheel.ViewCache.Where(kv => kv.Key >= 0 && !_displayedIndices.Contains(kv.Key)).ToList())
				{
					// Cached front views, stored under non-negative keys, that are no longer
					// displayed go to the recycle stack together with their paired back view,
					// stored under -index-1.
					var index = deactivate.Key;
					wheel.ViewCache.Remove(index);
					wheel.RecycledViews.Push(deactivate.Value);

					//recycle the underscore views too
					var view2 = wheel.ViewCache[-index - 1];
					wheel.ViewCache.Remove(-index - 1);
					wheel.RecycledViews.Push(view2);
				}

				//draw views
				{
					// The save count lets RestoreToCount undo the clip and any layers saved while
					// drawing this wheel's items.
					var count = canvas.Save();
					canvas.ClipRect(wheel.Bounds);
					canvas.DrawFilter = _paintFlagsDrawFilter;

					//create and draw the "normal" views above to beneath view			
					for (int i = drawingStartingIndex, j = -_halfVisibleItemCount; i < (drawingStartingIndex + _visibleItemCount); ++i, ++j)
					{
						// j runs from -half to +half, so cell j + half is the slot for that row,
						// and row 0 is the middle row.
						int index = _displayedIndices[i - (drawingStartingIndex - 1)];
						if (index == -1)
							continue; //view hidden

						var drawn = wheel.Cells[j + _halfVisibleItemCount];
						// A slot is rebuilt only when it is marked dirty, holds another item, or
						// was built for a different scroll offset; otherwise its previous
						// placement is redrawn.
						if (drawn.GetNeedsUpdate() || drawn.GetItemIndex() != index || Math.Abs(drawn.GetOffset() - wheel.Spacing) >= float.Epsilon)
						{
							// Example: middle 100, step 50, drawingStartingY 10 puts row 0 at y 90
							// and row -1 at y 40.
							float drawingY = _wheelMiddleY + j * (wheel.Deceleration + _verticalSpaceBetweenItems) - drawingStartingY;
							CreateAndMeasureItemView(drawn, wheel, index, drawingY);
						}
						DrawItemView(canvas, drawn);
					}
					canvas.RestoreToCount(count);
				}
			}

			// The lines are drawn after all wheels so they sit above the item views.
			if (_showSelectionLines)
			{
				_textPaint.Color = _selectionLinesColor;
				canvas.DrawRect(_topSelectionLine, _textPaint);
				canvas.DrawRect(_bottomSelectionLine, _textPaint);
			}

			// In trial mode the canvas is rotated so the text runs vertically along the left edge,
			// halfway down.
			if (LicenseCheck.IsTrialMode)
			{
				canvas.Save();
				_textPaint.Color = _watermarkColor;
				_textPaint.TextSize = DpToPx(10.0f);
				_textPaint.AntiAlias = true;
				_textPaint.TextAlign = Paint.Align.Center;
				canvas.Rotate(-90.0f);
				canvas.DrawText("TRIAL", -canvas.Height / 2, DpToPx(15.0f), _textPaint);
				canvas.Restore();
			}
		}

		readonly Rect _clipBounds = new Rect();
		private Android.Graphics.Color _watermarkColor = new Android.Graphics.Color(0x4433EE33);

        readonly Android.Graphics.PaintFlagsDrawFilter _paintFlagsDrawFilter = new Android.Graphics.PaintFlagsDrawFilter(0, Android.Graphics.PaintFlags.SubpixelText | Android.Graphics.PaintFlags.AntiAlias);
		readonly Rect _itemArea = new Rect();
		readonly Rect _drawRect = new Rect();

		/// <summary>
		/// drawn rect are the actual area are where the patch may be drawn
		/// it takes into account the cylinder rotation, its position inside its cell and the scroll position inside the cells
		/// </summary>
		void CreateAndMeasureItemView(ItemSlot slot, WheelPickerState wheel, int position, float y)
		{
			// Stores which item and offset the slot was built for, then computes the slot's
			// transform, selected state, views, alpha and target rect. DrawItemView uses these
			// later.
			slot.SetNeedsUpdate(false);
			slot.SetOffset(wheel.Spacing);
			slot.SetItemIndex(position);

			var rect = _itemArea;
			rect.Set(wheel.Bounds);
			// rect is the whole wheel, so an item is culled only when it lies more than one item
			// height outside the wheel.
			if (y + wheel.Deceleration < rect.Top || y - wheel.Deceleration > rect.Bottom)
			{
				slot.SetVisible(false); //not displayed, skipped when redrawing
				return;
			}
			slot.SetVisible(true);

			// On a curve the flat y is turned into an angle and projected onto a cylinder with
			// radius _maxWheelHeight.
			if (_isCurved)
			{ //if globe: transform on sphere
				float itemHeight = rect.Height();
				if (itemHeight < float.Epsilon)
					itemHeight = wheel.Deceleration;
				if (itemHeight < float.Epsilon)
					itemHeight = 44f;

				// Example: a 200 px wheel with middle 100 and y 150 gives -0.5 rad. With radius
				// 100, sin(-0.5) gives a y of 147.9. The angle is clamped to ±π/2.
				var proportion = ((_wheelMiddleY - y) / (itemHeight / 2f));	// in radian
																   // range = [-PI/2, PI/2]
				proportion = (float)Math.Min(Math.Max((double)proportion, -Math.PI / 2), Math.PI / 2);
				var coy = Coordinate(proportion);
				y = _wheelMiddleY - coy;

				//first rotate then set y position
				_camera.Save();
				// The camera rotates about the X axis by the angle. The matrix is then shifted so
				// the rotation pivots on the view's horizontal centre and the item's y.
				_camera.SetLocation(0, 0, -32f);
				_camera.RotateX(MathExtensions.ToDegrees(proportion));
				_camera.GetMatrix(_matrixArc);

				var cx = _displayRect.ExactCenterX();
				int cy = (int)y;
				_matrixArc.PreTranslate(-cx, -cy);
				_matrixArc.PostTranslate(cx, cy);
				_camera.Restore();

				//then to the right place
				_camera.Save();
				// A translation along z of radius*(1 - cos angle): zero at the middle, growing to
				// the radius at the edges, pivoted on the wheel's own centre.
				_camera.Translate(0, 0, Translation(proportion));
				_camera.GetMatrix(_matrixSelected);

				cx = wheel.CenterX2;
				cy = (int)y;
				_matrixSelected.PreTranslate(-cx, -cy);
				_matrixSelected.PostTranslate(cx, cy);
				_camera.Restore();

				// _matrixArc now applies the rotation and then the z translation.
				_matrixArc.PostConcat(_matrixSelected);
			}

			// Copied even when flat, but DrawItemView applies this matrix only when the wheel is
			// curved.
			slot.GetTransformMatrix().Set(_matrixArc);

			_tmpRectF.Set(_selectionArea);
			_tmpRectF.Left = rect.Left;
			_tmpRectF.Right = rect.Right;
			_matrixArc.MapRect(_tmpRectF);
			// An item counts as selected when its y lies below the top of the band and less than a
			// third of the band height above its bottom. The band is mapped through the current
			// arc matrix and narrowed to this wheel.
			var isSelected = y > _tmpRectF.Top && (y - (_tmpRectF.Height() / 3f)) < _tmpRectF.Bottom;

			var wi = wheel.Items[position];
			var view = GetOrCreateView(slot, wheel, position, isSelected, wi);

			if (view == null)
                return;
			
			slot.SetFrontView(view);
			slot.SetFlipped(isSelected);
			// The back view is cached under -position-1 and built with the opposite selected
			// state. DrawItemView shows one inside the selection band and the other outside it.
			slot.SetBackView(GetOrCreateView(slot, wheel, -position - 1, !isSelected, wi));

			var height = wheel.Deceleration;
            float viewMiddle = (height - view.MeasuredHeight) / 2f;
            // The view is centred vertically in an item-height box around y; its width is the
            // view's measured width.
            _drawRect.Set(
                rect.Left,
                (int)Math.Floor(y + viewMiddle - height / 2f), 
                rect.Left + view.MeasuredWidth, 
                (int)Math.Ceiling(y + viewMiddle + height / 2f));

			var rectw = rect.Width();
            // Narrower views move right or to the centre according to the wheel's Alignment; Left
            // keeps the column's left edge.
            if (view.MeasuredWidth < rectw)
			{
				if (wheel.Alignment == WheelItemAlign.Right)
                {
					_drawRect.Offset(rectw - view.MeasuredWidth, 0);
                }
				else if (wheel.Alignment == WheelItemAlign.Center)
				{
					_drawRect.Offset((rectw - view.MeasuredWidth) / 2, 0);
				}
			}

			if (_hasFadingItems)
			{
				// Alpha falls linearly with distance from the middle. With radius 100, y 150 gives
				// floor(255*50/100) = 127; items a full radius away or more get 0.
				int itemViewAlpha = (int)Math.Floor((255.0f * (_maxWheelHeight - Math.Abs(_wheelMiddleY - y))) / _maxWheelHeight);
				if (itemViewAlpha < 0)
				{
					itemViewAlpha = 0;
				}

				slot.SetAlpha(itemViewAlpha);
            }
			else
            {
				// This value is not used, because DrawItemView applies a layer alpha only when
				// fading is on.
				slot.SetAlpha(1);
			}

			slot.GetItemRect().Set(_drawRect);

			// Views are laid out again only when the target rect changes. The back view always
			// shares the front view's rect.
			if (view.Left != _drawRect.Left 
				|| view.Top != _drawRect.Top 
				|| view.Right != _drawRect.Right
				|| view.Bottom != _drawRect.Bottom)
            {
				view.Layout(_drawRect.Left, _drawRect.Top, _drawRect.Right, _drawRect.Bottom);
				slot.GetBackView().Layout(_drawRect.Left, _drawRect.Top, _drawRect.Right, _drawRect.Bottom);
			}
		}

		View GetOrCreateView(ItemSlot slot, WheelPickerState wheel, int position, bool isSelected, object text)
		{
			// A cached view is refreshed through GetView. Otherwise a recycled view is reused if
			// there is one, and a non-null result is cached under the given key.
			if (wheel.ViewCache.TryGetValue(position, out var view))
			{
				view = GetView(Context, wheel, slot, view, isSelected, text);
			}
			else
			{
				var recycledView = wheel.RecycledViews.Count != 0 ? wheel.RecycledViews.Pop() : null;
				view = GetView(Context, wheel, slot, recycledView, isSelected, text);
				if (view == null)
				{
					slot.SetVisible(false);
					Android.Util.Log.Warn(LogTag, $"GetView returned null for wheel#{wheel.ScrollOffset} at index#{position}. No item will be displayed at this index.");
					return null;
				}
				wheel.ViewCache.Add(position, view);
			}

			return view;
		}

		///<summary>Draw the wheel item to the canvas.</summary>
		void DrawItemView(Android.Graphics.Canvas canvas, ItemSlot slot)
		{
			// Slots culled in CreateAndMeasureItemView are skipped.
			if (!slot.GetVisible())
			{
				return;
			}

			canvas.Save();
			// The alpha layer needs Lollipop or later; on older versions fading has no visual
			// effect.
			if (_hasFadingItems && Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
				canvas.SaveLayerAlpha(0, 0, canvas.Width, canvas.Height, slot.GetAlpha());

			if (_isCurved)
				canvas.Concat(slot.GetTransformMatrix());

			canvas.Translate(slot.GetFrontView().Left, slot.GetFrontView().Top);
	
			canvas.Save();

			// The selection band is in view coordinates, so it is mapped through the inverse of
			// the current canvas matrix to clip in the item's local space. If the matrix cannot be
			// inverted, the band is used unmapped.
			if (canvas.Matrix.Invert(_tmpMatrix))
				_tmpMatrix.MapRect(_clipRectF, _selectionArea);
			else
				_clipRectF.Set(_selectionArea);

			// ClipOutRect exists from API 26 (O); older versions clip with a Difference region op,
			// which has the same effect.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
				canvas.ClipOutRect(_clipRectF);
			else
#pragma warning disable XA0001 // Find issues with Android API usage
				canvas.ClipRect(_clipRectF, Region.Op.Difference);
#pragma warning restore XA0001 // Find issues with Android API usage

			if (!slot.GetFlipped())
				slot.GetFrontView().Draw(canvas);
			else
				slot.GetBackView().Draw(canvas);
			canvas.Restore();

			// After restoring, the canvas is clipped to the band, so the other view is drawn only
			// inside the selection area.
			canvas.ClipRect(_clipRectF);

			if (!slot.GetFlipped())
				slot.GetBackView().Draw(canvas);
			else
				slot.GetFrontView().Draw(canvas);

			canvas.Restore();

			// Trace mode draws a red centre line and a blue frame around the item rect.
			if (EnableTrace)
			{
				//Draw drawn area frame
				canvas.Save();
				if (IsCurved)
					canvas.Concat(_matrixArc);

				_textPaint.Color = new Android.Graphics.Color(unchecked((int)0xFFEE3333));
				canvas.DrawLine(slot.GetItemRect().Left, slot.GetItemRect().ExactCenterY(), slot.GetItemRect().Right, slot.GetItemRect().ExactCenterY(), _textPaint);
				_textPaint.Color = new Android.Graphics.Color(unchecked((int)0xFF3333EE));
				_textPaint.SetStyle(Paint.Style.Stroke);
				canvas.DrawRect(slot.GetItemRect(), _textPaint);
				_textPaint.SetStyle(Paint.Style.Fill);

				canvas.Restore();
			}
		}

		/// <summary> Calculate absolute index from the area index and cylindrical property </summary>
		private int ComputeIndexAt(WheelPickerState wheel, int i)
		{
			// Circular wheels wrap the index around 10000. With 5 items, 10003 gives 3, and 9998
			// gives r = -2, abs 2, then (10 - 2) % 5 = 3. An empty wheel returns 0.
			if (wheel.IsSnapping)
			{
				// get actual index to draw ... may happen that the selected index is out of current item index range
				int itemsCount = wheel.ItemCount;
				if (itemsCount == 0)
					return 0;
				int r = i - 10000;
				int index = System.Math.Abs(r % itemsCount);

				if (r < 0)
				{
					index = (itemsCount + itemsCount - index) % itemsCount;
				}
				return index;
			}
			return i;
		}

		/// <summary> Calculate the index from the area index and cylindrical property </summary>
		private int ComputeCappedIndex(WheelPickerState wheel, int i)
		{
			// Maps a selection index to its position near 10000 on circular wheels: index 7 with 5
			// items becomes 10002. Non-circular wheels keep the index as it is.
			if (wheel.IsSnapping)
			{
				if (wheel.ItemCount == 0)
					return 0;
				return 10000 + i % wheel.ItemCount;
			}
			return i;
		}

		///<summary>Caculate the y of given proportion .</summary>
		float Coordinate(float r) => (float)(_maxWheelHeight * Math.Sin(r));

		///<summary>Caculate the translation when rotate with x-axis.</summary>
		float Translation(float r) => (float)(_maxWheelHeight * (1.0f - Math.Cos(r)));

		#region "Listening handles"

		///<summary>Set up the touch listener.</summary>
		private void SetUpListeners()
		{
			// State shared by the three local handlers for one gesture: the touched wheel, its
			// offset at touch down, and the down y.
			WheelPickerState activeWheel = null;
			float startOffset = 0f;
			float downY = 0f;
			bool isDragPending = true;

			void HandleActionDown(Android.Views.MotionEvent ev)
			{
				Parent?.RequestDisallowInterceptTouchEvent(true);
				var downX = ev.GetX();

				// The wheel is chosen by testing the touch x against each wheel's Margin; a touch
				// between wheels leaves no active wheel.
				var o = _wheels.FirstOrDefault(w => downX >= w.Margin.Left && downX <= w.Margin.Right);

				activeWheel = o;
				if (o == null)
					return;

				//new touch: reset velocity and init scroll direction
				o.Velocity.Clear();
				o.Velocity.AddMovement(ev);

				//stop the current scrolling
				isDragPending = o.Scroller.IsFinished;
				if (!o.Scroller.IsFinished)
				{
					// Stops the background snap loop for this wheel as well as the scroller.
					o.Cancellation.Cancel();
					o.Scroller.AbortAnimation();
				}

				//remember the position where it starts
				downY = ev.GetY();
				startOffset = o.Spacing;
			}

			void HandleActionMove(Android.Views.MotionEvent ev)
			{
				if (activeWheel == null)
					return;

				var moveY = ev.GetY();
				if (isDragPending)
				{
					if (Math.Abs(downY - moveY) < _touchScaledMinDetectionSlope)
					{
						return; //not a move: avoid "flicker" move
					}
					isDragPending = false;
				}
				activeWheel.Velocity.AddMovement(ev);
				var diffY = moveY - downY;

				// touch move check
				if (Math.Abs(diffY) >= 1)
				{
					// Dragging down lowers the offset, which shows earlier items. Redraws happen
					// only after the offset changes by more than 0.1 px.
					float refreshItemY = startOffset - diffY;
					//The wheel should have move significantly to be refreshed
					if (Math.Abs(activeWheel.Spacing - refreshItemY) > 0.1f)
					{
						activeWheel.Spacing = refreshItemY;
						Invalidate();
						return;
					}
				}
			}

			void HandleActionUp(Android.Views.MotionEvent ev)
			{
				// The parent may intercept touches again after release or cancel.
				Parent?.RequestDisallowInterceptTouchEvent(false);

				if (!isDragPending)
				{
					if (activeWheel == null)
						return;

					var diffFromDown = ev.GetY() - downY;
					// The offset is set from the final finger position before the fling or snap
					// begins.
					activeWheel.Spacing = startOffset - diffFromDown;

					//retrieve speed and use it as fling speed
					activeWheel.Velocity.AddMovement(ev);
					// Velocity in px per second, capped at the device's maximum fling velocity.
					activeWheel.Velocity.ComputeCurrentVelocity(1000, _touchMaxVelocity);

					int initialVelocity = (int)Math.Round(activeWheel.Velocity.YVelocity);

					try
                    {
						if (Math.Abs(initialVelocity) >= _touchMinVelocity)
						{
							if (EnableTrace)
							{
								Android.Util.Log.Debug(LogTag, $"Up: Ending with fling velocity:{initialVelocity} mMinimumVelocity:{_touchMinVelocity} startY:{activeWheel.Spacing} flingMin:{activeWheel.FlingMinimum} flingMax:{activeWheel.FlingMaximum}");
							}
							// Velocity is negated because the offset moves against the finger. The
							// fling is bounded by the wheel's FlingMinimum and FlingMaximum, with
							// up to 2.1 item heights of overscroll.
							activeWheel.Scroller.Fling(0, (int)Math.Round(activeWheel.Spacing), 0, -initialVelocity, 0, 0, activeWheel.FlingMinimum, activeWheel.FlingMaximum, 0, (int)Math.Round(activeWheel.Deceleration * 2.1f));
						}
						else
						{
							// Slow releases animate to the nearest item, rounded and clamped for
							// non-circular wheels, over 400 ms.
							var currentIndex = ComputeIndexAt(activeWheel, activeWheel.Spacing, immediate: true, round: true);
							var nextOffset = ItemOffsetAt(activeWheel, currentIndex);

							if (EnableTrace)
							{
								Android.Util.Log.Debug(LogTag, $"Up: Ending with scroll wheelY:{activeWheel.Spacing} nearestIndex:{currentIndex} nearestItemY:{nextOffset}");
							}
							activeWheel.Scroller.StartScroll(0, (int)Math.Round(activeWheel.Spacing), 0, (int)Math.Round(nextOffset - activeWheel.Spacing), 400);
						}
					}
                    catch (System.Exception e)
                    {
						Android.Util.Log.Error(LogTag, e.Message);
						throw;
                    }
					// The background loop follows the scroller, snaps, and reports the selection
					// once it settles.
					Task.Run(() => PerformResettableCheckScroll(activeWheel));
				}
			}

			Touch += (s, e) =>
			{
				var ev = e.Event;
				// Every touch event is consumed, so the view keeps receiving the rest of the
				// gesture.
				e.Handled = true;

				switch (ev.Action)
				{
					case MotionEventActions.Down:
						HandleActionDown(ev);
						break;

					case MotionEventActions.Move:
						HandleActionMove(ev);
						break;

					case MotionEventActions.Up:
					// A cancelled gesture ends the same way as a release.
					case MotionEventActions.Cancel:
						HandleActionUp(ev);
						break;

					default:
						break;
				}
			};
		}

		/// <summary>
		/// Scroll the wheel at wheelIndex by the given number of items
		/// </summary>
		public void Spin(int items, int wheelIndex)
		{
			// An out-of-range wheelIndex throws from the list indexer.
			var wheel = _wheels[wheelIndex];
			var currentIndex = ComputeIndexAt(wheel, wheel.Spacing, immediate: true, round: true);
			var nextOffset = ItemOffsetAt(wheel, currentIndex + items);

			// Speed grows with the distance but never goes below the minimum fling velocity. With
			// a minimum of 50 and 40 px items, 10 items takes 4000 ms and 2 items takes 1600 ms.
			var velocity = Math.Max(_touchMinVelocity, _touchMinVelocity * Math.Abs(items) / 5);

			wheel.Scroller.StartScroll(0, (int)Math.Round(wheel.Spacing), 0, (int)Math.Round(nextOffset - wheel.Spacing), (int)Math.Round(Math.Abs(items) * wheel.Deceleration * 1000.0f / velocity));

			Task.Run(() => PerformResettableCheckScroll(wheel));
		}

		async Task PerformResettableCheckScroll(WheelPickerState wheel)
		{
			// Cancels any loop already running for this wheel, so only the newest one updates it.
			wheel.Cancellation.Cancel();
			var cts = wheel.Cancellation = new CancellationTokenSource();

			if (wheel.Items == null || wheel.Items.Count == 0)
				return;
			// Runs on a thread pool thread, so redraws use PostInvalidate and events are sent to
			// the UI thread with Post.
			while (!cts.IsCancellationRequested)
			{
				if (wheel.Scroller.IsFinished)
				{
					//The user has let the wheel free
					var currentIndex = ComputeIndexAt(wheel, wheel.Spacing, immediate: true, round: true);
					var nextOffset = ItemOffsetAt(wheel, currentIndex);
					int oldOffset = (int)Math.Round(wheel.Spacing);
					int newOffset = (int)Math.Round(nextOffset);

					// More than 4 px from the nearest item starts a 400 ms correction scroll and
					// keeps looping; smaller gaps are set directly.
					if (Math.Abs(newOffset - oldOffset) > 4)
					{
						if (EnableTrace)
						{
							Android.Util.Log.Debug(LogTag, $"CheckScroll ended: setting newOffset to {nextOffset} start:{oldOffset} end:{newOffset}");
						}
						wheel.Scroller.StartScroll(0, oldOffset, 0, newOffset - oldOffset, 400);
						continue;
					}

					if (oldOffset != newOffset)
					{
						wheel.Spacing = newOffset;
						PostInvalidate();
					}
					// The snapped index is wrapped into the item range before it becomes the
					// selection.
					wheel.SelectedIndex = ComputeIndexAt(wheel, currentIndex);

					//if wheel is circular, bring the offset back near the initial offset
					if (wheel.IsSnapping && Math.Abs(10000 - newOffset) > 5000)
					{
						wheel.Spacing = ItemOffsetAt(wheel, ComputeCappedIndex(wheel, wheel.SelectedIndex));
						PostInvalidate();
					}

					if (EnableTrace)
					{
						Android.Util.Log.Debug(LogTag, $"CheckScroll ended on {currentIndex} (real index: {wheel.SelectedIndex}) ({wheel.Items?.Skip(wheel.SelectedIndex).FirstOrDefault()}) at offset {wheel.Spacing}");
					}

					// The command receives the column index, the new index, and a snapshot of all
					// selections taken before posting.
					var changeTuple = (wheel.ScrollOffset, wheel.SelectedIndex, SelectedItemsIndex);
					var args = new WheelChangedEventArgs(wheel.ScrollOffset, wheel.SelectedIndex);
					// Event handlers and the command run on the UI thread; the command executes
					// only if CanExecute returns true.
					Post(() =>
					{
						SelectedItemIndexChanged?.Invoke(this, args);

						if (SelectedItemIndexChangedCommand?.CanExecute(changeTuple) ?? false)
							SelectedItemIndexChangedCommand?.Execute(changeTuple);
					});
					break;
				}

				// While the scroller runs, the offset follows CurrY about every 10 ms.
				if (wheel.Scroller.ComputeScrollOffset() && Math.Abs(wheel.Spacing - wheel.Scroller.CurrY) > 0.1)
				{
					wheel.Spacing = wheel.Scroller.CurrY;
					PostInvalidate();
					try
					{
						await Task.Delay(10, cts.Token);
					}
					catch (TaskCanceledException)
					{
					}
				}
			}
		}

		void UpdateItemIndex()
		{
			_wheels.ForEach(DoUpdateItemIndex);
		}

		/// <summary>
		/// Sets the offset so the selected item sits in the middle row. Fling bounds run from item
		/// 0 to the last item, or up to index 20000 for circular wheels.
		/// </summary>
		void DoUpdateItemIndex(WheelPickerState wheel)
		{
			wheel.Spacing = ItemOffsetAt(wheel, ComputeCappedIndex(wheel, wheel.SelectedIndex));
			wheel.FlingMinimum = (int)Math.Round(ItemOffsetAt(wheel, 0));
			wheel.FlingMaximum = (int)Math.Round(ItemOffsetAt(wheel, wheel.IsSnapping ? 20000 : ComputeCappedIndex(wheel, wheel.ItemCount - 1)));
		}

		///<summary>Compute the scroll offset of the item at the given index.</summary>
		float ItemOffsetAt(WheelPickerState wheel, int i)
		{
			// Offset of item i when it is centred. Example: height 40, spacing 10, half 2 gives
			// item 3 at 50*5 = 250 and item 0 at 100.
			return (wheel.Deceleration + _verticalSpaceBetweenItems) * (i + _halfVisibleItemCount);
		}

		///<summary>Compute the item index at the given scroll offset.</summary>
		///<param name="immediate">Whether or not the index is kept inside the items range for a non circular wheel.</param>
		///<param name="round">Whether the nearest item is used instead of the one above.</param>
		int ComputeIndexAt(WheelPickerState wheel, float position, bool immediate = false, bool round = false)
		{
			// Returns 0 until the wheel has a height, avoiding a division by zero.
			if (wheel.Deceleration < float.Epsilon)
				return 0;

			int size = wheel.ItemCount;
			// Inverse of ItemOffsetAt. With a step of 50 and half 2, offset 280 floors to 3 but
			// rounds to 4.
			int index = (round ? (int)Math.Round(position / (wheel.Deceleration + _verticalSpaceBetweenItems)) : (int)Math.Floor(position / (wheel.Deceleration + _verticalSpaceBetweenItems))) - _halfVisibleItemCount;
			// Only non-circular wheels are clamped to [0, count-1] here; circular indices are
			// wrapped later by the integer overload.
			if (immediate && !wheel.IsSnapping)
			{
				//Make sure that index is not out of range, when circular check not needed
				if (index >= size)
				{
					index = size - 1;
				}
				if (index < 0)
				{
					index = 0;
				}
			}
			return index;
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The wheel list is cleared before the wheels are disposed, as in
				// ItemsSourceMulti.
				var old = _wheels.ToList();
				_wheels.Clear();
				old.ForEach(w => w.Dispose());
			}
			base.Dispose(disposing);
		}

		private void UpdateItemAlign(WheelPickerState wheel)
		{
			wheel.ItemAlign = _itemGravity;
		}

		private static IList<WheelItemAlign> ParseItemAligns(string itemAligns)
		{
			if (string.IsNullOrWhiteSpace(itemAligns))
				return null;

			var defaultAlign = WheelItemAlign.Left;
			// Tokens are split on commas, semicolons and spaces and parsed case-insensitively;
			// tokens that are not enum names are dropped. The shared variable holds each parsed
			// value because ToList pulls one token through the whole chain before the next.
			return itemAligns
				.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(s => new { s, ok = Enum.TryParse(s, true, out defaultAlign) })
				.Where(a => a.ok)
				.Select(a => defaultAlign)
				.ToList();
		}

		private IList<double> ParseItemHeights(string itemHeights)
		{
			if (string.IsNullOrWhiteSpace(itemHeights))
				return null;

			var parser = new DimensionParser();
			var displayMetrics = Context.Resources.DisplayMetrics;
			double i = 0;
			// Tokens are converted to px by DimensionParser and then back to dp, because the
			// ItemHeights setter expects dp. Tokens the parser rejects are dropped.
			return itemHeights
				.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(s => new { s, ok = parser.TryToPixels(s, displayMetrics, out i) })
				.Where(a => a.ok)
				.Select(a => (double)PxToDp((float)i))
				.ToList();
		}

		private bool AssignItemsFromRes(int idData)
		{
			// Only resources of type "array" are read; any other type logs an error and still
			// returns true.
			if (Resources.GetResourceTypeName(idData) == "array")
			{
				//Allow both array on strings or references of array of strings
				//array of string: data has sub data
				//array of array of string: data has no sub data
				TypedArray t;
				try
                {
					t = Resources.ObtainTypedArray(idData);
				}
				catch (System.Exception e)
				{
					Android.Util.Log.Error(LogTag, $"ObtainTypedArray failed for idData={idData}: {e.Message}");
					try
                    {
						ItemsSourceMulti = new List<IList<object>> { Resources.GetStringArray(idData).Cast<object>().ToList() };
                    }
					catch (System.Exception)
                    {
						Android.Util.Log.Error(LogTag, "itemsSource must be either a string-array or an array referencing only string-array resources");
                    }

					return false;
				}
				using (t)
				{
					var count = t.Length();
					if (count > 0)
					{
						var res = new List<IList<object>>(count);
						var rid = t.GetResourceId(0, 0);
						// An entry with resource id 0 means a plain string-array, which becomes
						// one wheel. Otherwise every entry must reference a string-array, and each
						// one becomes a wheel.
						if (rid == 0)
						{
							try
                            {
								res.Add(Resources.GetStringArray(idData).Cast<object>().ToList());
							}
							catch (System.Exception)
							{
								Android.Util.Log.Error(LogTag, "itemsSource must be either a string-array or an array referencing only string-array resources");
							}
						}
						else
						{
							// Entries that fail are logged and skipped, so the wheel count can be
							// lower than the array length.
							for (int i = 0; i < count; i++)
							{
								rid = t.GetResourceId(i, 0);
								if (rid != 0)
								{
                                    try
                                    {
										res.Add(Resources.GetStringArray(rid).Cast<object>().ToList());
                                    }
									catch (System.Exception)
                                    {
										Android.Util.Log.Error(LogTag, "When itemsSource is not a string-array, it must reference only string-array resources");
									}
								}
								else
								{
									Android.Util.Log.Error(LogTag, $"itemsSource array contains an error: resource id '{rid}' not found");
								}
							}
						}

						ItemsSourceMulti = res;
					}
					t.Recycle();
				}
			}
			else
			{
				Android.Util.Log.Error(LogTag, "itemsSource must be either a string-array or an array referencing other string-array resources");
			}

			// Returns true even when nothing was assigned, so the caller tries its fallback only
			// when ObtainTypedArray fails.
			return true;
		}
	}

}
