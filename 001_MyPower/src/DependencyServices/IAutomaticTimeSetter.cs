/*
 * Contract with a single parameterless call that returns a bool.
 */
namespace MyPower.DependencyServices
{
    public interface IAutomaticTimeSetter
    {
        bool SetAutomaticTime();
    }
}
