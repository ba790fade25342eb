// Stand-in for Android.Graphics.Paint, Shader and LinearGradient (Mono.Android): drawing settings kept, never drawn.
namespace Android.Graphics
{
    public class Shader : Java.Lang.Object
    {
        public enum TileMode
        {
            Clamp = 0,
            Repeat = 1,
            Mirror = 2
        }
    }

    public class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, Shader.TileMode tile)
        {
            // The gradient's end points are dropped; only colours, stops and tile mode are kept.
            Colors = colors;
            Positions = positions;
            Tile = tile;
        }

        internal int[] Colors { get; private set; }
        internal float[] Positions { get; private set; }
        internal Shader.TileMode Tile { get; private set; }
    }

    public class Paint : Java.Lang.Object
    {
        public enum Align
        {
            Left = 0,
            Center = 1,
            Right = 2
        }

        internal Shader Shader { get; private set; }

        public Shader SetShader(Shader shader)
        {
            Shader = shader;
            return shader;
        }
    }
}
