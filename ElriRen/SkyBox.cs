/*
 * Builds a cube of six textured quads around the origin once, then draws it each frame centred
 * near a camera, so the sky stays at a fixed distance. Load must run first with a sky name: it
 * loads one texture per face and fills 36 vertices, six per face, in faceNames order. Draw and
 * DrawEdit only choose the camera matrices and world transform, and DrawBox draws the box face by
 * face.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ElriRen
{
    /// <summary>
    /// A box of six textures drawn round the camera, its centre offset below the eye. With no sky
    /// name nothing is loaded and nothing is drawn.
    /// </summary>
    public class SkyBox
    {
        /// <summary>
        /// Index f selects both this asset suffix and the triple at faceAxes[f*3]; for example, f =
        /// 2 gives "left" with Left, Forward, Up.
        /// </summary>
        private static readonly string[] faceNames = { "front", "back", "left", "right", "top", "bottom" };
        // For each face, seen from inside: the direction to it, then its right and up.
        private static readonly Vector3[] faceAxes =
            {
                Vector3.Forward, Vector3.Right, Vector3.Up,
                Vector3.Backward, Vector3.Left, Vector3.Up,
                Vector3.Left, Vector3.Forward, Vector3.Up,
                Vector3.Right, Vector3.Backward, Vector3.Up,
                Vector3.Up, Vector3.Right, Vector3.Backward,
                Vector3.Down, Vector3.Right, Vector3.Forward
            };

        private Texture2D[] textures;
        private VertexPositionTexture[] vertices;
        private BasicEffect effect;
        private GraphicsDevice device;
        private float offset;

        public void Load(ContentManager content, GraphicsDevice device, float size, float offset, string skyName)
        {
            if (string.IsNullOrEmpty(skyName))
            {
                return;
            }
            this.device = device;
            this.offset = offset;
            effect = new BasicEffect(device);
            effect.TextureEnabled = true;

            // h is half the edge, so every face sits h from the centre; a size of 10 puts the
            // corners at ±5.
            float h = size / 2;
            textures = new Texture2D[6];
            vertices = new VertexPositionTexture[36];
            for (int f = 0; f < 6; f++)
            {
                textures[f] = content.Load<Texture2D>("Textures\\Skybox\\" + skyName + "_" + faceNames[f]);

                // Corners are centre ± right ± up; for the front face c = (0,0,-h) and r =
                // (h,0,0), so bl = (-h,-h,-h).
                Vector3 c = faceAxes[f * 3] * h;
                Vector3 r = faceAxes[f * 3 + 1] * h;
                Vector3 u = faceAxes[f * 3 + 2] * h;
                VertexPositionTexture bl = new VertexPositionTexture(c - r - u, new Vector2(0, 1));
                VertexPositionTexture br = new VertexPositionTexture(c + r - u, new Vector2(1, 1));
                VertexPositionTexture tr = new VertexPositionTexture(c + r + u, new Vector2(1, 0));
                VertexPositionTexture tl = new VertexPositionTexture(c - r + u, new Vector2(0, 0));
                // Triangles bl, tr, br and bl, tl, tr share the diagonal, and face f fills
                // vertices f*6 to f*6+5, which DrawBox relies on.
                vertices[f * 6] = bl;
                vertices[f * 6 + 1] = tr;
                vertices[f * 6 + 2] = br;
                vertices[f * 6 + 3] = bl;
                vertices[f * 6 + 4] = tl;
                vertices[f * 6 + 5] = tr;
            }
        }

        /// <summary>
        /// Game: round the follow camera.
        /// </summary>
        public void Draw()
        {
            // Only a translation follows the eye, so moving never brings the sky closer; an offset
            // of 500 lowers its centre by 500 units.
            DrawBox(Matrix.CreateTranslation(Global.camFollow.cameraPosition + Vector3.Down * offset),
                Global.camFollow.m_viewMatrix, Global.camFollow.m_projMatrix);
        }

        /// <summary>
        /// Editor: round the edit camera, turned with the maze by world.
        /// </summary>
        public void DrawEdit(Matrix world)
        {
            // world comes before the translation, so the box turns about its own centre and then
            // moves to the eye.
            DrawBox(world * Matrix.CreateTranslation(Global.camEdit.m_Position + Vector3.Down * offset),
                Global.camEdit.m_viewMatrix, Global.camEdit.m_projMatrix);
        }

        private void DrawBox(Matrix world, Matrix view, Matrix projection)
        {
            // textures stays null when Load got no sky name, and device and effect are then unset
            // as well.
            if (textures == null)
            {
                return;
            }
            // Nothing may hide behind the sky: it is drawn without depth, seen from inside.
            device.DepthStencilState = DepthStencilState.None;
            device.RasterizerState = RasterizerState.CullNone;
            effect.World = world;
            effect.View = view;
            effect.Projection = projection;
            for (int f = 0; f < 6; f++)
            {
                effect.Texture = textures[f];
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    // Start vertex f*6 and two primitives draw only this face's quad, with the
                    // texture set above.
                    device.DrawUserPrimitives(PrimitiveType.TriangleList, vertices, f * 6, 2);
                }
            }
            // These are fixed states, not whatever the device held before this call.
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullCounterClockwise;
        }
    }
}
