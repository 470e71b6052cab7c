// Stand-in for Microsoft.Xna.Framework.Graphics.Viewport (XNA 4.0): screen rectangle, depth range and Unproject.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public float MinDepth;
        public float MaxDepth;

        public Viewport(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            MinDepth = 0;
            MaxDepth = 1;
        }

        public float AspectRatio
        {
            get { return (float)Width / Height; }
        }

        /// <summary>
        /// Pixel (x, y) and depth (z) back to the world point.
        /// </summary>
        public Vector3 Unproject(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix m = Matrix.Invert(world * view * projection);
            Vector3 s = new Vector3((source.X - X) / Width * 2 - 1, 1 - (source.Y - Y) / Height * 2, (source.Z - MinDepth) / (MaxDepth - MinDepth));
            Vector3 v = Vector3.Transform(s, m);
            float w = s.X * m.M14 + s.Y * m.M24 + s.Z * m.M34 + m.M44;
            return v / w;
        }
    }
}
