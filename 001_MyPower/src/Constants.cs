using System;
using System.IO;

namespace MyPower
{
    public static class Constants
    {
        /// <summary>The local database file, in the app's documents folder.</summary>
        public static string DatabasePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "MyPower.db3");
    }
}
