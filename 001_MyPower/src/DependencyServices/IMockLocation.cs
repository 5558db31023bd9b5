/*
 * Contract exposing one parameterless query that answers with a bool.
 */
namespace MyPower.DependencyServices
{
    public interface IMockLocation
    {
        bool IsMockLocationEnabled();
    }
}
