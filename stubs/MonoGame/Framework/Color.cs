// Stand-in for MonoGame's Microsoft.Xna.Framework.Color: RGBA with a byte per channel.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(int r, int g, int b)
            : this(r, g, b, 255)
        {
        }

        /// <summary>
        /// Each channel is clamped to 0..255.
        /// </summary>
        public Color(int r, int g, int b, int a)
        {
            R = ToByte(r);
            G = ToByte(g);
            B = ToByte(b);
            A = ToByte(a);
        }

        /// <summary>
        /// Channels in 0..1.
        /// </summary>
        public Color(float r, float g, float b, float a)
            : this((int)Math.Round(r * 255f), (int)Math.Round(g * 255f), (int)Math.Round(b * 255f), (int)Math.Round(a * 255f))
        {
        }

        public Color(Vector3 color)
            : this(color.X, color.Y, color.Z, 1f)
        {
        }

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color SeaGreen { get { return new Color(46, 139, 87, 255); } }

        /// <summary>
        /// Scales all four channels, e.g. White * 0.5f is half-transparent grey.
        /// </summary>
        public static Color operator *(Color value, float scale)
        {
            return new Color((int)(value.R * scale), (int)(value.G * scale), (int)(value.B * scale), (int)(value.A * scale));
        }

        private static byte ToByte(int value)
        {
            return (byte)Math.Max(0, Math.Min(255, value));
        }
    }
}
