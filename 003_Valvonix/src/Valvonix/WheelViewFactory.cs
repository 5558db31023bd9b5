/*
 * Declares the callbacks for building wheel item views: a factory that receives wheel and item
 * indexes, a reusable view, selection state, data and bounds, plus a measure callback it may call.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Valvonix.WheelPickerCore;
using Color = Android.Graphics.Color;

// ReSharper disable once CheckNamespace

namespace Valvonix
{
    public delegate View ItemFactoryDelegate(Context context,
        int wheelIndex,
        int itemIndex,
        View reusableView,
        bool isSelected,
        object data,
        Rect rect,
        MeasureItem childChanged);

    public delegate void MeasureItem(View view, bool shouldInvalidate);
}
