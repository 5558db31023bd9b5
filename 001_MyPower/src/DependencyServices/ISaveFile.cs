/*
 * Contract with an async save of bytes returning a string, and void file opening.
 */
using System.Threading.Tasks;

namespace MyPower.DependencyServices
{
    public interface ISaveFile
    {
        Task<string> SaveFiles(string filename, byte[] bytes);
        void OpenFile(string filePath);
    }
}
