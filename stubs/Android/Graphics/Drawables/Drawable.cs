// Stand-in for Android.Graphics.Drawables.Drawable (Mono.Android), with the bitmap and colour kinds it takes: a drawable
// remembers where it came from (a drawable resource id, a bitmap or a colour), so views can report what they show.
namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        // The drawable resource id, 0 when the drawable came from elsewhere.
        internal int ResourceId { get; set; }

        // What the drawable shows, for the host's screen dump: the resource name, the file or the colour.
        internal virtual string Describe()
        {
            if (ResourceId == 0)
            {
                return "drawable";
            }
            return Android.App.AndroidHostResources.NameOf("Drawable", ResourceId) ?? ResourceId.ToString();
        }
    }

    internal class BitmapDrawable : Drawable
    {
        internal BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        internal Bitmap Bitmap { get; private set; }

        internal override string Describe()
        {
            return Bitmap == null ? "bitmap" : Bitmap.Source;
        }
    }

    internal class ColorDrawable : Drawable
    {
        internal ColorDrawable(Color color)
        {
            Color = color;
        }

        internal Color Color { get; private set; }

        internal override string Describe()
        {
            return Color.ToString();
        }
    }
}
