/*
 * Builds a colored, axis-aligned cube centered on a given point as an indexed triangle list,
 * uploads it to GPU buffers and draws it half-transparent with a pulsing glow. The constructor
 * fills CPU-side vertex and index lists, one four-vertex quad per face. InitializePrimitive must
 * run once, before Draw, to copy those lists into a vertex and index buffer. It then drops the
 * lists. Draw configures the shared game effect for either the radar or the normal camera,
 * renders, then restores the effect and device state. Dispose releases the two buffers.
 */
namespace ElriRen
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class CubeDeco
    {
        public VertexBuffer vertexBuffer;
        public IndexBuffer indexBuffer;
        public int primitiveCount;
        public int verticesCount;
        public float SizeCell = 1f;

        private List<VertexPositionNormalColored> verticesToBuild = new List<VertexPositionNormalColored>();
        private List<ushort> indicesToBuild = new List<ushort>();

        public CubeDeco(Vector3 position, float size, Color color)
        {
            // Unit outward normals, one per face. Each yields one quad: 4 vertices and 6 indices,
            // so 24 vertices and 36 indices in all.
            Vector3[] sixfaceVectors = new Vector3[6]
            {
                new Vector3(0f, 0f, 1f),
                new Vector3(0f, 0f, -1f),
                new Vector3(1f, 0f, 0f),
                new Vector3(-1f, 0f, 0f),
                new Vector3(0f, 1f, 0f),
                new Vector3(0f, -1f, 0f)
            };

            foreach (Vector3 normal in sixfaceVectors)
            {
                // Rotating the components gives an axis perpendicular to the normal. Its cross
                // product with the normal gives the third axis. For normal (0,0,1), side is
                // (0,1,0) and intervector is (-1,0,0).
                Vector3 side = new Vector3(normal.Y, normal.Z, normal.X);
                Vector3 intervector = Vector3.Cross(normal, side);

                // Indices are added before the face's vertices, so CurrentVertex is still the
                // index of that face's first vertex. The two triangles are (0,1,2) and (0,2,3).
                this.AddIndex(this.CurrentVertex + 0);
                this.AddIndex(this.CurrentVertex + 1);
                this.AddIndex(this.CurrentVertex + 2);
                this.AddIndex(this.CurrentVertex + 0);
                this.AddIndex(this.CurrentVertex + 2);
                this.AddIndex(this.CurrentVertex + 3);

                // Each corner is normal ± side ± intervector, with components of ±1, scaled by
                // half the size. For normal (0,0,1) the first corner is (1,-1,1)·size/2 +
                // position. Every face therefore lies size/2 from the center.
                this.AddVertex((normal - side - intervector) * size/2 + position, normal, color);
                this.AddVertex((normal - side + intervector) * size/2 + position, normal, color);
                this.AddVertex((normal + side + intervector) * size/2 + position, normal, color);
                this.AddVertex((normal + side - intervector) * size/2 + position, normal, color);
            }
        }

        protected void AddVertex(Vector3 position, Vector3 normal, Color color)
        {
            this.verticesToBuild.Add(new VertexPositionNormalColored(position, normal, color));
        }

        protected void AddIndex(int index)
        {
            // Indices are stored as 16-bit values, so anything above 65535 cannot be represented.
            if (index > ushort.MaxValue)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            else
            {
                this.indicesToBuild.Add((ushort)index);
            }
        }

        protected int CurrentVertex
        {
            get
            {
                return this.verticesToBuild.Count;
            }
        }

        public void InitializePrimitive(GraphicsDevice graphicsDevice)
        {
            this.vertexBuffer = new VertexBuffer(graphicsDevice, typeof(VertexPositionNormalColored), this.verticesToBuild.Count, BufferUsage.None);
            this.vertexBuffer.SetData<VertexPositionNormalColored>(this.verticesToBuild.ToArray());

            this.indexBuffer = new IndexBuffer(graphicsDevice, typeof(ushort), this.indicesToBuild.Count, BufferUsage.None);
            this.indexBuffer.SetData<ushort>(this.indicesToBuild.ToArray());

            // Every three indices form one triangle, so 36 indices give 12 triangles.
            this.primitiveCount = this.indicesToBuild.Count / 3;
            this.verticesCount = this.verticesToBuild.Count;

            // The lists are set to null, so this method cannot be run a second time.
            this.verticesToBuild.Clear();
            this.verticesToBuild = null;
            this.indicesToBuild.Clear();
            this.indicesToBuild = null;
        }

        public void Draw(GraphicsDevice device, GameTime gameTime, bool modeRadar, Matrix world)
        {
            BasicEffect effect = Global.m_gameEffect;

            effect.EnableDefaultLighting();
            effect.TextureEnabled = false;
            effect.PreferPerPixelLighting = false;
            effect.VertexColorEnabled = true;

            double time = gameTime.TotalGameTime.TotalSeconds;
            // Maps sin from [-1,1] to [0,1], cycling about once per 1.05 seconds. At time 0 the
            // pulse is 0.5.
            float pulse = (float)((Math.Sin(time * 6) + 1.0f) / 2.0f);
            Vector3 glow = new Vector3(pulse, pulse, pulse);

            effect.EmissiveColor = glow;

            if (modeRadar)
            {
                effect.View = Global.camFollow.m_viewRadarMatrix;
                effect.Projection = Global.camFollow.m_projRadarMatrix;
                effect.World = world;
            }
            else
            {
                effect.View = Global.camFollow.m_viewMatrix;
                effect.Projection = Global.camFollow.m_projMatrix;
                effect.World = world;
            }

            // Alpha blending at half opacity makes the cube see-through.
            effect.Alpha = 0.5f;
            device.BlendState = BlendState.AlphaBlend;

            device.SetVertexBuffer(this.vertexBuffer);
            device.Indices = this.indexBuffer;

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, this.verticesCount, 0, this.primitiveCount);
            }

            // The effect and device are shared, so full alpha, opaque blending, zero emissive and
            // white diffuse are restored for later draws.
            effect.Alpha = 1.0f;
            device.BlendState = BlendState.Opaque;
            effect.EmissiveColor = Vector3.Zero;
            effect.DiffuseColor = Vector3.One;
        }

        ~CubeDeco()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Called from the finalizer with false, nothing is released. The buffers are disposed
            // only through an explicit Dispose call.
            if (disposing)
            {
                if (this.vertexBuffer != null)
                {
                    this.vertexBuffer.Dispose();
                }

                if (this.indexBuffer != null)
                {
                    this.indexBuffer.Dispose();
                }
            }
        }
    }
}
