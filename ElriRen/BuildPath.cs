using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ElriRen
{
    /// <summary>
    /// The maze's paths as a line list: from each cell's centre to each of its open sides.
    /// </summary>
    public class BuildPath
    {
        public VertexPositionColor[] vertexBuffer;

        private List<VertexPositionColor> vertices = new List<VertexPositionColor>();

        public void AddCube(DefNode node, float sizeCell, Color color)
        {
            for (int side = 0; side < 6; side++)
            {
                if (!node.Wall[side])
                {
                    vertices.Add(new VertexPositionColor(node.Position, color));
                    vertices.Add(new VertexPositionColor(node.Position + Global.directionFace[side] * sizeCell / 2, color));
                }
            }
        }

        public void InitializePrimitive()
        {
            vertexBuffer = vertices.ToArray();
        }
    }
}
