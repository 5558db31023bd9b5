/*
 * Places an item within its wheel; Center, being value 0, is the default.
 */
namespace Valvonix.WheelPickerCore
{
    public enum WheelItemAlign
    {
        Center,
        Left,
        Right,
    }
}
