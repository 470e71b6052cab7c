// Stand-in for Microsoft.Xna.Framework.BoundingFrustum (XNA 4.0) for the editor on Mono.
namespace Microsoft.Xna.Framework
{
    public class BoundingFrustum
    {
        public BoundingFrustum(Matrix value)
        {
            Matrix = value;
        }

        /// <summary>
        /// The view times projection matrix the frustum is cut from.
        /// </summary>
        public Matrix Matrix { get; set; }
    }
}
