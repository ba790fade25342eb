// Stand-in for Java.IO.File (Mono.Android): a path on the file system.
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";

        private readonly string path;

        public File(string pathname)
        {
            path = pathname;
        }

        public File(File parent, string child)
        {
            path = parent.path.TrimEnd('/') + Separator + child;
        }

        public string Path
        {
            get { return path; }
        }

        public string AbsolutePath
        {
            // GetFullPath also folds . and .. segments, which Java's getAbsolutePath leaves in,
            // and on Windows it gives backslashes.
            get { return System.IO.Path.GetFullPath(path); }
        }

        public bool Exists()
        {
            return System.IO.File.Exists(path) || Directory.Exists(path);
        }

        // mkdir(): creates this folder only when its parent exists.
        public bool Mkdir()
        {
            if (Exists())
                return false;
            string parent = System.IO.Path.GetDirectoryName(AbsolutePath);
            if (parent != null && !Directory.Exists(parent))
                return false;
            Directory.CreateDirectory(path);
            return true;
        }

        // mkdirs(): creates this folder and any missing parents.
        public bool Mkdirs()
        {
            if (Exists())
                return false;
            Directory.CreateDirectory(path);
            return true;
        }

        // createNewFile(): creates an empty file when none exists.
        public bool CreateNewFile()
        {
            if (Exists())
                return false;
            try
            {
                System.IO.File.Create(path).Dispose();
            }
            catch (System.Exception e)
            {
                throw new IOException(e.Message, e);
            }
            return true;
        }

        public override string ToString()
        {
            return path;
        }
    }
}
