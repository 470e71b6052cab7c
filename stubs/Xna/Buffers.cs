// Stand-in for the XNA 4.0 vertex and index buffers and vertex declarations (Microsoft.Xna.Framework.Graphics): they keep the data set in them.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum BufferUsage
    {
        None,
        WriteOnly
    }

    public enum VertexElementFormat
    {
        Vector2,
        Vector3,
        Color
    }

    public enum VertexElementUsage
    {
        Position,
        Color,
        TextureCoordinate,
        Normal
    }

    public struct VertexElement
    {
        int offset;
        VertexElementFormat format;
        VertexElementUsage usage;
        int usageIndex;

        public VertexElement(int offset, VertexElementFormat elementFormat, VertexElementUsage elementUsage, int usageIndex)
        {
            this.offset = offset;
            format = elementFormat;
            usage = elementUsage;
            this.usageIndex = usageIndex;
        }
    }

    public class VertexDeclaration
    {
        VertexElement[] elements;

        /// <summary>
        /// XNA's VertexDeclaration also works out VertexStride from its elements; this stub only
        /// keeps the array.
        /// </summary>
        public VertexDeclaration(params VertexElement[] elements)
        {
            this.elements = elements;
        }
    }

    public interface IVertexType
    {
        VertexDeclaration VertexDeclaration { get; }
    }

    public struct VertexPositionColor : IVertexType
    {
        public Vector3 Position;
        public Color Color;

        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Color, VertexElementUsage.Color, 0));

        public VertexPositionColor(Vector3 position, Color color)
        {
            Position = position;
            Color = color;
        }

        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return VertexDeclaration; }
        }
    }

    public struct VertexPositionTexture : IVertexType
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0));

        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate)
        {
            Position = position;
            TextureCoordinate = textureCoordinate;
        }

        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return VertexDeclaration; }
        }
    }

    public abstract class GraphicsResource : IDisposable
    {
        public GraphicsDevice GraphicsDevice { get; protected set; }
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// XNA's Dispose also releases the resource on the device; in this stub it only sets
        /// IsDisposed.
        /// </summary>
        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    public class VertexBuffer : GraphicsResource
    {
        VertexDeclaration vertexDeclaration;
        Array data;

        public VertexBuffer(GraphicsDevice graphicsDevice, VertexDeclaration vertexDeclaration, int vertexCount, BufferUsage usage)
        {
            GraphicsDevice = graphicsDevice;
            this.vertexDeclaration = vertexDeclaration;
            VertexCount = vertexCount;
        }

        public VertexBuffer(GraphicsDevice graphicsDevice, Type vertexType, int vertexCount, BufferUsage usage)
            : this(graphicsDevice, ((IVertexType)Activator.CreateInstance(vertexType)).VertexDeclaration, vertexCount, usage)
        {
        }

        public int VertexCount { get; private set; }

        public void SetData<T>(T[] data) where T : struct
        {
            this.data = (T[])data.Clone();
        }
    }

    public class IndexBuffer : GraphicsResource
    {
        Array data;

        public IndexBuffer(GraphicsDevice graphicsDevice, Type indexType, int indexCount, BufferUsage usage)
        {
            GraphicsDevice = graphicsDevice;
            IndexCount = indexCount;
        }

        public int IndexCount { get; private set; }

        public void SetData<T>(T[] data) where T : struct
        {
            this.data = (T[])data.Clone();
        }
    }
}
