/*
 * Contract with one void call that takes a file path string.
 */
namespace TestFiles_XF.Interface
{
    public interface IOpenFile
    {
        void OpenFile(string filePath);
    }
}
