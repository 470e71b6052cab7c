// Stand-in for Microsoft.Xna.Framework.Ray (XNA 4.0) for the editor on Mono.
namespace Microsoft.Xna.Framework
{
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction)
        {
            Position = position;
            Direction = direction;
        }
    }
}
