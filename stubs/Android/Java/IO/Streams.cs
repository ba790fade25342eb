// Stand-in for Java.IO.InputStreamReader, BufferedReader and FileWriter (Mono.Android).
using System.IO;

namespace Java.IO
{
    public class InputStreamReader : Java.Lang.Object
    {
        internal readonly TextReader reader;

        public InputStreamReader(Stream input)
        {
            reader = new StreamReader(input);
        }
    }

    public class BufferedReader : Java.Lang.Object
    {
        private readonly TextReader reader;

        public BufferedReader(InputStreamReader input, int size)
        {
            // The buffer size is ignored; lines come straight from the wrapped reader.
            reader = input.reader;
        }

        // The next line, or null at the end of the stream.
        public string ReadLine()
        {
            try
            {
                return reader.ReadLine();
            }
            catch (System.IO.IOException e)
            {
                throw new IOException(e.Message, e);
            }
        }
    }

    public class FileWriter : Java.Lang.Object
    {
        private readonly StreamWriter writer;

        public FileWriter(File file)
        {
            try
            {
                writer = new StreamWriter(file.Path, false);
            }
            catch (System.Exception e)
            {
                throw new IOException(e.Message, e);
            }
        }

        public FileWriter Append(string csq)
        {
            // Write errors surface as .NET exceptions, not as the Java.IO.IOException that Java's
            // FileWriter throws.
            writer.Write(csq);
            return this;
        }

        public void Flush()
        {
            writer.Flush();
        }

        public void Close()
        {
            writer.Dispose();
        }
    }
}
