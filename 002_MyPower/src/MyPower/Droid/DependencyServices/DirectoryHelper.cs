/*
 * Creates, renames and clears folders for the app, with rename and clear working under the
 * MyDocuments folder held in documentBasePath, and hands the push token held by MainActivity to
 * shared code.
 */
using MyPower.DependencyServices;
using System;
using System.IO;

[assembly: Xamarin.Forms.Dependency(typeof(MyPower.Droid.DependencyServices.DirectoryHelper))]
namespace MyPower.Droid.DependencyServices
{
    public class DirectoryHelper : IDirectory
    {
        public string documentBasePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        public string CreateDirectory(string directoryName)
        {
            // Path.Combine with one argument returns it unchanged, so directoryName is used as
            // given rather than under documentBasePath; an existing folder is left alone.
            var localPath = Path.Combine(directoryName);
            if (!Directory.Exists(localPath))
            {
                Directory.CreateDirectory(localPath);
            }
            return localPath;
        }

        public void RemoveDirectory()
        {
            var dir = new DirectoryInfo(this.documentBasePath);
            // Deletes every subfolder recursively with its contents; files directly in
            // documentBasePath are kept.
            foreach (DirectoryInfo item in dir.GetDirectories())
            {
                item.Delete(true);
            }
        }

        public string RenameDirectory(string oldDirectoryName,string newDirectoryName)
        {
            var oldLocalPath = Path.Combine(this.documentBasePath,oldDirectoryName);
            var newLocalPath = Path.Combine(this.documentBasePath,newDirectoryName);
            if (Directory.Exists(oldLocalPath))
            {
                Directory.Move(oldLocalPath,newLocalPath);
            }
            // The new path is returned even when the old folder did not exist and nothing moved.
            return newLocalPath;
        }

        public string OnTokenRefresh()
        {
            return MainActivity.ps_Token;
        }

    }
}
