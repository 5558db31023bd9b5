/*
 * Contract pairing a void close call with a string-returning ID query.
 */
namespace MyPower.DependencyServices
{
    public interface INativeHelper
    {
        void CloseApp();

        string GetDevicesID();
    }
}
