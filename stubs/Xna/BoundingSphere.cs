// Stand-in for Microsoft.Xna.Framework.BoundingSphere (XNA 4.0) for the editor on Mono.
namespace Microsoft.Xna.Framework
{
    public struct BoundingSphere
    {
    }
}
