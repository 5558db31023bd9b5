/*
 * Contract returning version strings, one of them awaited, plus a void store-opening action.
 */
using System.Threading.Tasks;

namespace MyPower.DependencyServices
{
    public interface IAppVersion
    {
        void OpenAppInStore();
        string GetCurrentVersionUser();

        Task<string> GetCurrentVersiononPlayStore();
    }
}
