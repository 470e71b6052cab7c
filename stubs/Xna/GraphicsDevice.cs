// Stand-in for Microsoft.Xna.Framework.Graphics.GraphicsDevice (XNA 4.0): keeps the states and index buffer it is given and draws nothing.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public enum PrimitiveType
    {
        TriangleList,
        LineList
    }

    [Flags]
    public enum ClearOptions
    {
        Target = 1,
        DepthBuffer = 2
    }

    public class GraphicsDevice
    {
        /// <summary>
        /// XNA builds a GraphicsDevice from an adapter, a profile and presentation parameters; this
        /// stub takes only the back buffer size.
        /// </summary>
        public GraphicsDevice(int width, int height)
        {
            Viewport = new Viewport(0, 0, width, height);
            Textures = new TextureCollection();
            BlendState = BlendState.Opaque;
            DepthStencilState = DepthStencilState.Default;
            RasterizerState = RasterizerState.CullCounterClockwise;
        }

        public Viewport Viewport { get; set; }
        public BlendState BlendState { get; set; }
        public DepthStencilState DepthStencilState { get; set; }
        public RasterizerState RasterizerState { get; set; }
        public TextureCollection Textures { get; private set; }
        public IndexBuffer Indices { get; set; }

        public void SetVertexBuffer(VertexBuffer vertexBuffer)
        {
        }

        public void Clear(ClearOptions options, Color color, float depth, int stencil)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
        }

        /// <summary>
        /// XNA checks the vertex array and primitive count before drawing; this stub ignores all of
        /// its arguments.
        /// </summary>
        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct, IVertexType
        {
        }
    }

    /// <summary>
    /// The textures bound to the sampler slots.
    /// </summary>
    public class TextureCollection
    {
        Texture[] textures = new Texture[16];

        public Texture this[int index]
        {
            get { return textures[index]; }
            set { textures[index] = value; }
        }
    }
}
