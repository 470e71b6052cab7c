using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ElriRen
{
    /// <summary>
    /// Game camera: follows the hero from behind, and gives the radar a view of the maze from
    /// outside that turns with the hero.
    /// </summary>
    public class CamFollow
    {
        public Matrix m_viewMatrix;
        public Matrix m_projMatrix;
        public Matrix m_viewRadarMatrix;
        public Matrix m_projRadarMatrix;
        public BoundingFrustum cameraFrustrum;
        public Vector3 cameraPosition = Vector3.Zero;
        public Vector3 cameraUpDirection = Vector3.Up;
        public float cameraDistance = Global.initCameraDistance;

        // Radar eye in the hero's frame: behind it (local +Z) and above it.
        private Vector3 radarOffset = new Vector3(0, 10, 30);

        public CamFollow(Game game, GraphicsDevice device)
        {
        }

        public void Initialize()
        {
            m_projMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, Global.gameViewport.AspectRatio, Global.m_nearPlane, Global.m_farPlane);
            m_projRadarMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, Global.radarViewport.AspectRatio, Global.m_nearPlane, Global.m_farPlane);
            m_viewMatrix = Matrix.CreateLookAt(cameraPosition, Vector3.Forward, cameraUpDirection);
            m_viewRadarMatrix = m_viewMatrix;
            cameraFrustrum = new BoundingFrustum(m_viewMatrix * m_projMatrix);
        }

        /// <summary>
        /// Moves the camera by factor (1 snaps) toward cameraDistance behind the hero along its
        /// heading (local -Z of rotation). With the tilt view on, the device rotation turns the
        /// heading and up.
        /// </summary>
        public void UpdateCamera(ref Vector3 position, ref Quaternion rotation, ref Matrix deviceRotation, float factor)
        {
            Vector3 heading = Vector3.Transform(Vector3.Forward, rotation);
            Vector3 up = Vector3.Transform(Vector3.Up, rotation);
            if (Global.UseTiltView)
            {
                heading = Vector3.TransformNormal(heading, deviceRotation);
                up = Vector3.TransformNormal(up, deviceRotation);
            }

            cameraPosition = Vector3.Lerp(cameraPosition, position - heading * cameraDistance, factor);
            cameraUpDirection = Vector3.Normalize(Vector3.Lerp(cameraUpDirection, up, factor));

            m_viewMatrix = Matrix.CreateLookAt(cameraPosition, position + heading, cameraUpDirection);
            cameraFrustrum.Matrix = m_viewMatrix * m_projMatrix;
        }

        public void UpdateCamRadar(ref Vector3 position, ref Quaternion rotation, ref Matrix deviceRotation)
        {
            Vector3 eye = position + Vector3.Transform(radarOffset, rotation);
            m_viewRadarMatrix = Matrix.CreateLookAt(eye, position, Vector3.Transform(Vector3.Up, rotation));
        }
    }
}
