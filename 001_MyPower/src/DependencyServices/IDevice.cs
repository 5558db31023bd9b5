/*
 * Contract with a single call that returns a string identifier.
 */
namespace MyPower.DependencyServices
{
    public interface IDevice
    {
       string GetIdentifier();
    }
}
