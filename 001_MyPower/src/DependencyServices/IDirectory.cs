/*
 * Contract whose create and rename calls return strings, while removal returns nothing.
 */
namespace MyPower.DependencyServices
{
    public interface IDirectory
    {
        string CreateDirectory(string directoryName);

        void RemoveDirectory();
        string OnTokenRefresh();

        string RenameDirectory(string oldDirectoryName, string newDirectoryName);
    }
}
