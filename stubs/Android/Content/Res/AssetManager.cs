// Stand-in for Android.Content.Res.AssetManager (Mono.Android): opens files under the app's Assets folder.
using System;
using System.IO;
using System.Linq;
using Android.App;

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        private static AssetManager instance;

        internal static AssetManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AssetManager();
                }
                return instance;
            }
        }

        private static string FullPath(string fileName)
        {
            // Assets come from a folder on disk, not the app package; without that folder Open
            // throws FileNotFoundException, while Exists gives false and List an empty array.
            string root = AndroidHostResources.AssetsFolder ?? throw new Java.IO.FileNotFoundException("No app folder with Assets");
            return System.IO.Path.Combine(root, fileName.TrimStart('/'));
        }

        internal bool Exists(string fileName)
        {
            return AndroidHostResources.AssetsFolder != null && File.Exists(FullPath(fileName));
        }

        public Stream Open(string fileName)
        {
            string path = FullPath(fileName);
            if (!File.Exists(path))
            {
                throw new Java.IO.FileNotFoundException(fileName);
            }
            return File.OpenRead(path);
        }

        // Names (not paths) of the files and folders in an asset folder; empty for a file or a missing folder.
        public string[] List(string path)
        {
            string full = AndroidHostResources.AssetsFolder == null ? null : FullPath(path);
            if (full == null || !Directory.Exists(full))
            {
                return new string[0];
            }
            return Directory.GetFileSystemEntries(full).Select(System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }
    }
}
