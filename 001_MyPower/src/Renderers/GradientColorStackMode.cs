/*
 * Eight direction values, implicitly 0 to 7: four edges first, then four corners.
 */
namespace MyPower.Renderers
{
    public enum GradientColorStackMode
    {
        ToRight,
        ToLeft,
        ToTop,
        ToBottom,
        ToTopLeft,
        ToTopRight,
        ToBottomLeft,
        ToBottomRight,
    }
}
