// Stand-in for Microsoft.Xna.Framework.Vector2 (XNA 4.0) for the editor on Mono.
namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
