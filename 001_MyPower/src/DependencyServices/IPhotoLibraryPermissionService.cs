/*
 * Contract with one bool-returning request and two void calls, for dialog and settings.
 */
namespace MyPower.DependencyServices
{
    public interface IPhotoLibraryPermissionService
    {
        bool RequestPhotoLibraryPermission();

        void ShowPhotoLibraryPermissionDialog();

        void OpenSettings();
    }
}
