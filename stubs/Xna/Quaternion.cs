// Stand-in for Microsoft.Xna.Framework.Quaternion (XNA 4.0) for the editor on Mono: a rotation, applied by Vector3.Transform.
namespace Microsoft.Xna.Framework
{
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;
    }
}
