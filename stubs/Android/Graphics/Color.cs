// Stand-in for Android.Graphics.Color (Mono.Android): an ARGB colour value with the named colours the app uses.
using System;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        internal int ToArgb()
        {
            return argb;
        }

        public static explicit operator int(Color color)
        {
            return color.argb;
        }

        public static Color Transparent { get { return new Color(0); } }
        public static Color White { get { return new Color(unchecked((int)0xFFFFFFFF)); } }
        internal static Color Black { get { return new Color(unchecked((int)0xFF000000)); } }
        public static Color Red { get { return new Color(unchecked((int)0xFFFF0000)); } }
        public static Color Yellow { get { return new Color(unchecked((int)0xFFFFFF00)); } }
        public static Color Aqua { get { return new Color(unchecked((int)0xFF00FFFF)); } }

        // "#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB".
        internal static Color ParseColor(string text)
        {
            // Unlike Android's parseColor, the # may be left out and 3- or 4-digit forms are
            // taken, while colour names such as red throw ArgumentException.
            string hex = text.Trim().TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
            {
                string wide = "";
                foreach (char c in hex)
                {
                    wide += new string(c, 2);
                }
                hex = wide;
            }
            if (hex.Length == 6)
            {
                hex = "FF" + hex;
            }
            if (hex.Length != 8)
            {
                throw new ArgumentException("Unknown color: " + text);
            }
            return new Color(unchecked((int)uint.Parse(hex, NumberStyles.HexNumber)));
        }

        public override string ToString()
        {
            return "#" + ((uint)argb).ToString("X8");
        }
    }
}
