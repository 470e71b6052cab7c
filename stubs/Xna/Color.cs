// Stand-in for Microsoft.Xna.Framework.Color (XNA 4.0 packed RGBA, R in the low byte) for the editor on Mono.
namespace Microsoft.Xna.Framework
{
    public struct Color
    {
        uint packedValue;

        /// <summary>
        /// This constructor is private here, while XNA's Color(int r, int g, int b) is public and
        /// clamps each value to 0..255; here nothing is clamped.
        /// </summary>
        Color(int r, int g, int b)
        {
            packedValue = (uint)(r | g << 8 | b << 16 | 255 << 24);
        }

        public byte R { get { return (byte)packedValue; } }
        public byte G { get { return (byte)(packedValue >> 8); } }
        public byte B { get { return (byte)(packedValue >> 16); } }

        public Vector3 ToVector3()
        {
            return new Vector3(R / 255f, G / 255f, B / 255f);
        }

        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color BlueViolet { get { return new Color(138, 43, 226); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color LightBlue { get { return new Color(173, 216, 230); } }
        public static Color LightGreen { get { return new Color(144, 238, 144); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Turquoise { get { return new Color(64, 224, 208); } }
        public static Color Violet { get { return new Color(238, 130, 238); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
        public static Color YellowGreen { get { return new Color(154, 205, 50); } }
    }
}
