/*
 * Contract with two void calls, one taking a hex color string.
 */
namespace MyPower.DependencyServices
{
    public interface IStatusBarStyleManager
    {
        void SetColoredStatusBar(string hexColor);
        void SetWhiteStatusBar();
    }
}
