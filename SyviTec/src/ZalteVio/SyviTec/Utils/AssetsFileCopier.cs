/*
 * Copies a folder tree from the app's bundled assets into a target directory, recreating the asset
 * path under it and overwriting files that already exist. It also offers two small helpers that
 * check for or create a directory.
 */
using System;
using System.IO;

using Android.Content.Res;
using Android.App;
using Java.IO;

namespace ZalteVio.SyviTec.Utils
{
    public class AssetsFileCopier
    {
        private static Java.IO.File SDCard = Android.OS.Environment.ExternalStorageDirectory;
        private static string dirPath = SDCard + "/";
        
        public static void SyncAssets(string assetFolder, string targetDir)
        {
            foreach (var asset in Android.App.Application.Context.Assets.List(assetFolder))
            {
                // An entry whose own listing is non-empty is treated as a folder and recursed
                // into. Anything else is opened and copied as a file.
                if (Android.App.Application.Context.Assets.List(assetFolder + "/" + asset).Length > 0)
                {
                    // recursive call
                    SyncAssets(assetFolder + "/" + asset, targetDir);
                }
                else
                {
                    using (var stream = Android.App.Application.Context.Assets.Open(assetFolder + "/" + asset))
                    {
                        // with FileMode.Create, we always overwrite the destination file 
                        if (!Directory.Exists(targetDir + assetFolder))
                        {
                            // targetDir is joined to the asset path with no separator, so it must
                            // end with "/". For example, "/sdcard/app/" plus "data" gives
                            // "/sdcard/app/data".
                            Directory.CreateDirectory(targetDir + assetFolder);
                        }
                        using (FileStream fs = System.IO.File.Create(targetDir + assetFolder + "/" + asset))
                        {
                            System.Console.WriteLine("Copying '" + assetFolder + "/" + asset + "' to '" + targetDir + assetFolder + "/" + asset + "'");
                            stream.CopyTo(fs);
                        }
                    }
                }
            }
        }

        public static bool CheckDirectoryExist(string dirPath)
        {
            if(Directory.Exists(dirPath))
            {
                return true;
            }
            return false;
        }

        public static bool CreateDirectory(string dirPath)
        {
            // Directory.CreateDirectory also returns a DirectoryInfo when the directory already
            // exists, and it throws rather than returning null when it fails.
            if(Directory.CreateDirectory(dirPath) != null)
            {
                return true;
            }
            return false;
        }
    }
}
