/*
 * Declares an empty internal Permissions class in the Plugin namespace.
 */
namespace Plugin
{
    internal class Permissions
    {
    }
}
