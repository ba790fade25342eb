// Stand-in for Android.Graphics.Bitmap and BitmapFactory (Mono.Android): a decoded image (the PNG/JPEG/GIF/BMP
// header is checked, a PNG's size read), no pixels.
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.Res;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(string source, int width, int height)
        {
            Source = source;
            Width = width;
            Height = height;
        }

        // Where the bitmap was decoded from (a file path, a drawable name, "stream").
        internal string Source { get; private set; }
        internal int Width { get; private set; }
        internal int Height { get; private set; }
    }

    public static class BitmapFactory
    {
        // Null when the file is missing or no image, as Android's decoder returns.
        public static Bitmap DecodeFile(string pathName)
        {
            try
            {
                using (FileStream stream = File.OpenRead(pathName))
                {
                    return Decode(stream, pathName);
                }
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        public static Bitmap DecodeStream(Stream stream)
        {
            return stream == null ? null : Decode(stream, "stream");
        }

        // The drawable's image file under Resources/drawable*; null for a resource that is no bitmap.
        public static Bitmap DecodeResource(Resources res, int id)
        {
            string name = AndroidHostResources.NameOf("Drawable", id);
            string root = AndroidHostResources.ResourcesFolder;
            if (name == null || root == null || !Directory.Exists(root))
            {
                return null;
            }
            string file = Directory.GetDirectories(root, "drawable*")
                .SelectMany(d => Directory.GetFiles(d, name + ".*"))
                .FirstOrDefault(f => !f.EndsWith(".xml", StringComparison.OrdinalIgnoreCase));
            Bitmap bitmap = file == null ? null : DecodeFile(file);
            // The size is the file's own, not scaled to screen density as Android's decodeResource
            // does.
            return bitmap == null ? null : new Bitmap(name, bitmap.Width, bitmap.Height);
        }

        private static Bitmap Decode(Stream stream, string source)
        {
            byte[] head = new byte[24];
            int read = 0;
            int n;
            while (read < head.Length && (n = stream.Read(head, read, head.Length - read)) > 0)
            {
                read += n;
            }
            // Only PNG gives a real size, from its IHDR width and height; JPEG, GIF and BMP decode
            // as 0 by 0, and WebP, which Android decodes, gives null.
            if (read >= 24 && head[0] == 0x89 && head[1] == (byte)'P' && head[2] == (byte)'N' && head[3] == (byte)'G')
            {
                int width = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
                int height = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
                return new Bitmap(source, width, height);
            }
            bool jpeg = read >= 3 && head[0] == 0xFF && head[1] == 0xD8 && head[2] == 0xFF;
            bool gif = read >= 4 && head[0] == (byte)'G' && head[1] == (byte)'I' && head[2] == (byte)'F' && head[3] == (byte)'8';
            bool bmp = read >= 2 && head[0] == (byte)'B' && head[1] == (byte)'M';
            return jpeg || gif || bmp ? new Bitmap(source, 0, 0) : null;
        }
    }
}
