// Stand-in of Xamarin.Essentials' FilePicker: the file a user picks is the one named by the setting
// `file` (the phone's command `set file PATH`); with none named the pick is cancelled (null).
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using StandIn;

namespace Xamarin.Essentials
{
    /// <summary>The phone's user names the file (the setting `file`), whatever the types asked.</summary>
    public class FilePickerFileType
    {
        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes) { }
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public class FileResult
    {
        public FileResult(string fullPath) { FullPath = Path.GetFullPath(fullPath); FileName = Path.GetFileName(FullPath); }
        public string FullPath { get; }
        public string FileName { get; }
    }

    public static class FilePicker
    {
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            string path = Settings.Get("file");
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : new FileResult(path));
        }
    }
}
