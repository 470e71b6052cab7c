using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ElriRen
{
    /// <summary>
    /// Wire cube: the twelve edges of a cube from (0,0,0) to (size,size,size), drawn as lines.
    /// </summary>
    public class CubeFilDeFer
    {
        VertexPositionColor[] vertices = new VertexPositionColor[24];
        GraphicsDevice device;
        BasicEffect basicEffect;

        public CubeFilDeFer(GraphicsDevice device, float size, Color color)
        {
            this.device = device;
            basicEffect = new BasicEffect(device);
            int n = 0;
            // Corners are numbered by bits (1 = x, 2 = y, 4 = z); an edge joins a corner to the
            // one that differs in a single bit, counted once from the corner where that bit is 0.
            for (int c = 0; c < 8; c++)
            {
                for (int b = 1; b < 8; b <<= 1)
                {
                    if ((c & b) == 0)
                    {
                        vertices[n++] = new VertexPositionColor(Corner(c, size), color);
                        vertices[n++] = new VertexPositionColor(Corner(c | b, size), color);
                    }
                }
            }
        }

        static Vector3 Corner(int c, float size)
        {
            return new Vector3((c & 1) * size, ((c >> 1) & 1) * size, ((c >> 2) & 1) * size);
        }

        /// <summary>
        /// The cube does not change over time.
        /// </summary>
        public void Update(GameTime gameTime)
        {
        }

        public void Draw(Matrix view, Matrix projection, Matrix world)
        {
            basicEffect.World = world;
            basicEffect.View = view;
            basicEffect.Projection = projection;
            basicEffect.VertexColorEnabled = true;
            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawUserPrimitives(PrimitiveType.LineList, vertices, 0, 12);
            }
        }
    }
}
