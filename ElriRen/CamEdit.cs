using Microsoft.Xna.Framework;

namespace ElriRen
{
    /// <summary>
    /// Editor camera: a look-at view from a position along a direction.
    /// </summary>
    public class CamEdit
    {
        public Matrix m_viewMatrix = Matrix.Identity;
        public Matrix m_projMatrix = Matrix.Identity;
        public Vector3 m_Up = Vector3.Up;
        public Vector3 m_Position = Vector3.Zero;

        public void FollowEntity(ref Vector3 position, ref Vector3 direction, ref Vector3 up)
        {
            m_Position = position;
            m_Up = up;
            m_viewMatrix = Matrix.CreateLookAt(position, position + direction, up);
        }
    }
}
