// Stand-in for Java.IO.FileOutputStream (Mono.Android): writes bytes to a file.
using System.IO;

namespace Java.IO
{
    public class FileOutputStream : Java.Lang.Object
    {
        private FileStream stream;

        public FileOutputStream(File file, bool append)
        {
            try
            {
                stream = new FileStream(file.Path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            }
            catch (System.Exception e)
            {
                throw new FileNotFoundException(file.Path + ": " + e.Message, e);
            }
        }

        public void Write(byte[] buffer)
        {
            try
            {
                stream.Write(buffer, 0, buffer.Length);
            }
            catch (System.Exception e)
            {
                throw new IOException(e.Message, e);
            }
        }

        public void Flush()
        {
            // Java's flush here does nothing, even after close; this one throws
            // ObjectDisposedException once closed.
            stream.Flush();
        }

        public void Close()
        {
            stream.Dispose();
        }
    }
}
