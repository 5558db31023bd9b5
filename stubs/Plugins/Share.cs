// Stand-in of Xamarin.Essentials' Share: a real share sheet hands the file to another app; here
// the file handed is copied to the phone's Shared folder (beside Documents) and the phone's screen
// shows its name.
using System;
using System.IO;
using System.Threading.Tasks;
using StandIn;

namespace Xamarin.Essentials
{
    public class ShareFile
    {
        public ShareFile(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Shared");
            Directory.CreateDirectory(folder);
            string name = Path.GetFileName(request.File.FullPath);
            File.Copy(request.File.FullPath, Path.Combine(folder, name), true);
            Settings.Show("shared: " + name);
            return Task.CompletedTask;
        }
    }
}
