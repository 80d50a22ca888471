// Stand-in for Xamarin.Essentials' FileSystem: the app's private folder is a folder on this machine,
// $TRANSAPP_DATA_DIR if set, else "TransApp" under the user's local application data.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory => Folder("files");

        public static string CacheDirectory => Folder("cache");

        /// <summary>
        /// A sub-folder of the app's private folder, created if missing. The variable is read on each
        /// call, so a host may move the folder at any time.
        /// </summary>
        internal static string Folder(string name)
        {
            var root = Environment.GetEnvironmentVariable("TRANSAPP_DATA_DIR");
            if (string.IsNullOrEmpty(root))
            {
                var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                root = Path.Combine(string.IsNullOrEmpty(local) ? Path.GetTempPath() : local, "TransApp");
            }

            var path = Path.Combine(root, name);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
