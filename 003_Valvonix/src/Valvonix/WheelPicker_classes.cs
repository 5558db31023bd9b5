/*
 * Adds ItemSlot to the picker: a plain holder for what one visible row needs between layout and
 * drawing.
 */
using Android.Graphics;
using Android.Views;

namespace Valvonix
{
	partial class WheelPicker
	{
		/// <summary>
		/// One per visible row of a wheel. It holds the two views for the item (front and back,
		/// chosen by the flipped flag), its curve matrix, target rect, alpha, and the index, offset
		/// and dirty flag that decide whether the row is rebuilt.
		/// </summary>
		internal class ItemSlot
		{
			private View _frontView;
			private View _backView;
			private bool _flipped;
			private int _itemIndex;
			private float _offset; //Offset y of text need to draw
			private bool _visible;
			private bool _needsUpdate;
			/// <summary>
			/// Used as a layer alpha from 0 to 255.
			/// </summary>
			private int _alpha = 1;
			private readonly Matrix _transformMatrix = new Matrix();
			private readonly Rect _itemRect = new Rect();

			public View GetFrontView() => _frontView;
			public void SetFrontView(View view) => _frontView = view;

			public View GetBackView() => _backView;
			public void SetBackView(View view) => _backView = view;

			public bool GetFlipped() => _flipped;
			public void SetFlipped(bool flipped) => _flipped = flipped;

			public int GetAlpha() => _alpha;
			public void SetAlpha(int alpha) => _alpha = alpha;

			public Matrix GetTransformMatrix() => _transformMatrix;

			public Rect GetItemRect() => _itemRect;

			public int GetItemIndex() => _itemIndex;
			public void SetItemIndex(int index) => _itemIndex = index;

			public float GetOffset() => _offset;
			public void SetOffset(float offset) => _offset = offset;

			public bool GetVisible() => _visible;
			public void SetVisible(bool visible) => _visible = visible;

			public bool GetNeedsUpdate() => _needsUpdate;
			public void SetNeedsUpdate(bool needsUpdate) => _needsUpdate = needsUpdate;
		}
    }
}
