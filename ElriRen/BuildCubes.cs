using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ElriRen
{
    /// <summary>
    /// The maze's walls as textured triangles, one vertex buffer for each wall texture: a square
    /// for each closed side of a cell, or a frame round an opening for a window side.
    /// </summary>
    public class BuildCubes
    {
        public VertexBuffer[] vertexBuffer;
        public int[] countTriangles;

        // Vertices waiting for InitializePrimitive, by texture index.
        private List<List<VertexTexture>> vertices = new List<List<VertexTexture>>();

        public void AddCube(DefNode node, float sizeCell, Color color)
        {
            while (vertices.Count <= node.IndexTexture)
            {
                vertices.Add(new List<VertexTexture>());
            }
            List<VertexTexture> list = vertices[node.IndexTexture];
            float h = sizeCell / 2;

            for (int side = 0; side < 6; side++)
            {
                if (node.Wall[side])
                {
                    Vector3 n = Global.directionFace[side];
                    // Two axes in the face's plane, as CubeDeco takes them.
                    Vector3 u = new Vector3(n.Y, n.Z, n.X);
                    Vector3 v = Vector3.Cross(n, u);
                    Vector3 center = node.Position + n * h;

                    if (node.Face[side] == typeFace.Window1 || node.Face[side] == typeFace.Window2)
                    {
                        // Four strips round a square opening of side Ratio * sizeCell.
                        float w = node.Ratio * h;
                        AddQuad(list, center, u, v, -h, h, w, h, -n, color, h);
                        AddQuad(list, center, u, v, -h, h, -h, -w, -n, color, h);
                        AddQuad(list, center, u, v, -h, -w, -w, w, -n, color, h);
                        AddQuad(list, center, u, v, w, h, -w, w, -n, color, h);
                    }
                    else
                    {
                        AddQuad(list, center, u, v, -h, h, -h, h, -n, color, h);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the two triangles of the rectangle a0..a1 along u by b0..b1 along v, textured as a
        /// part of the whole face of half size h.
        /// </summary>
        private void AddQuad(List<VertexTexture> list, Vector3 center, Vector3 u, Vector3 v,
            float a0, float a1, float b0, float b1, Vector3 normal, Color color, float h)
        {
            VertexTexture p00 = Corner(center, u, v, a0, b0, normal, color, h);
            VertexTexture p10 = Corner(center, u, v, a1, b0, normal, color, h);
            VertexTexture p11 = Corner(center, u, v, a1, b1, normal, color, h);
            VertexTexture p01 = Corner(center, u, v, a0, b1, normal, color, h);
            list.Add(p00); list.Add(p10); list.Add(p11);
            list.Add(p00); list.Add(p11); list.Add(p01);
        }

        private VertexTexture Corner(Vector3 center, Vector3 u, Vector3 v, float a, float b, Vector3 normal, Color color, float h)
        {
            return new VertexTexture(center + u * a + v * b, normal, color, new Vector2((a + h) / (2 * h), (h - b) / (2 * h)));
        }

        public void InitializePrimitive()
        {
            vertexBuffer = new VertexBuffer[Global.wallTexture.Count];
            countTriangles = new int[Global.wallTexture.Count];
            for (int i = 0; i < Global.wallTexture.Count && i < vertices.Count; i++)
            {
                if (vertices[i].Count > 0)
                {
                    vertexBuffer[i] = new VertexBuffer(Global.m_Device, VertexTexture.VertexDeclaration, vertices[i].Count, BufferUsage.WriteOnly);
                    vertexBuffer[i].SetData(vertices[i].ToArray());
                    countTriangles[i] = vertices[i].Count / 3;
                }
            }
        }
    }
}
