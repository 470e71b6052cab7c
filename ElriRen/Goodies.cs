/*
 * A game component for a collectible item that can draw a loaded model or a small coloured cube,
 * and makes both swing back and forth over time. LoadContent loads the optional model and texture,
 * builds the cube's buffers, takes a shared effect from Global and places a small bounding sphere
 * at the starting position. Update rebuilds FinalWorldTransforms from the game time, and the
 * two-argument Draw reads it. In normal mode Draw renders the model meshes through the follow
 * camera, but only when the sphere touches its frustum. In radar mode it always draws the cube
 * through the radar camera.
 */
namespace ElriRen
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// This class can draw a rotating model, or a cube on the radar
    /// </summary>
    public class Goodies : DrawableGameComponent
    {
        public int CurrentI;
        public int CurrentJ;
        public int CurrentK;

        public Vector3 Position = Vector3.Zero;
        public Vector3 Direction = Vector3.Zero;
        public Vector3 Rotation = Vector3.Zero;
        public Vector3 Velocity = Vector3.Zero;
        public Vector3 Acceleration = Vector3.Zero;
        public GameTime GameTime;

        /// <summary>
        /// Either asset name may be null or empty, and LoadContent then skips loading that asset.
        /// </summary>
        private string modelName;
        private string textureName;

        protected bool preferPerPixelLighting;

        private Maze maze;

        public Model Model;
        public Texture2D Texture;

        public Matrix OriginalWorldTransforms = Matrix.Identity;

        public CubeDeco goodiesCube;
        private BasicEffect basicEffect;

        public Maze Maze
        {
            get { return maze; }
            set { maze = value; }
        }

        public float Scale = 1.0f;

        /// <summary>
        /// Filled in LoadContent only when a model name was given, so it stays null otherwise.
        /// </summary>
        public Matrix[] AbsoluteBoneTransforms;
        public Matrix FinalWorldTransforms;

        /// <summary>
        /// The centre is set once in LoadContent, so later changes to Position do not move it in
        /// the frustum test.
        /// </summary>
        public BoundingSphere boundSphere;

        public Goodies(
            Game game,
            float scale,
            string modelName,
            string textureName,
            Vector3 position,
            float size,
            Color color) : base(game)
        {
            this.preferPerPixelLighting = false;
            this.modelName = modelName;
            this.textureName = textureName;
            this.Scale = scale;
            this.Position = position;
            // The cube is built at the origin so that FinalWorldTransforms alone places, turns and
            // scales it at Position.
            this.goodiesCube = new CubeDeco(Vector3.Zero, size, color);


        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent loads our model, general game graphics stuff into memory
        /// </summary>
        protected override void LoadContent()
        {
            if (!string.IsNullOrEmpty(this.modelName))
            {
                // The name is joined to the content folder, so a model name of "star" loads
                // "Models\star".
                this.Model = this.Game.Content.Load<Model>("Models\\" + this.modelName);
                // The array gets one slot per bone, so CopyAbsoluteBoneTransformsTo can store each
                // bone's transform relative to the model root.
                this.AbsoluteBoneTransforms = new Matrix[this.Model.Bones.Count];
                this.Model.CopyAbsoluteBoneTransformsTo(AbsoluteBoneTransforms);
            }

            if (!string.IsNullOrEmpty(this.textureName))
            {
                this.Texture = this.Game.Content.Load<Texture2D>("Textures\\" + this.textureName);
            }

            // This must run before a radar Draw, which binds the cube's vertex and index buffers.
            this.goodiesCube.InitializePrimitive(this.GraphicsDevice);

            // The effect is shared through Global, so the View, Projection and World set in Draw
            // also apply to its other users.
            this.basicEffect = Global.m_goodiesEffect;

            this.boundSphere = new BoundingSphere();
            this.boundSphere.Radius = 0.1f;
            this.boundSphere.Center = Position;

            base.LoadContent();
        }

        /// <summary>
        /// Rotate our goodie over time, and then assign the world matrix accordingly
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            double time = gameTime.TotalGameTime.TotalSeconds;
            // All three angles use the same value, sin(0.8t)·π, so the item swings between −π and
            // π instead of spinning. At t=0 the angles are 0, near t≈1.96 s they reach π, and the
            // swing repeats about every 7.85 s.
            Rotation.X = (float)Math.Sin(time * 0.8f) * MathHelper.Pi;
            Rotation.Y = (float)Math.Sin(time * 0.8f) * MathHelper.Pi;
            Rotation.Z = (float)Math.Sin(time * 0.8f) * MathHelper.Pi;

            // The matrices apply left to right: scale, then rotate, then translate. When the scale
            // is 1 the scale matrix is dropped, and the result is the same.
            if (this.Scale != 1.0f)
            {
                FinalWorldTransforms = Matrix.CreateScale(Scale)
                    * Matrix.CreateFromYawPitchRoll(Rotation.X, Rotation.Y, Rotation.Z)
                    * Matrix.CreateTranslation(Position);
            }
            else
            {
                FinalWorldTransforms = Matrix.CreateFromYawPitchRoll(Rotation.X, Rotation.Y,Rotation.Z)
                    * Matrix.CreateTranslation(Position);
            }

            base.Update(gameTime);
        }

        public void Draw(GameTime gameTime, bool modeRadar)
        {
            ContainmentType contains = ContainmentType.Disjoint;
            // The test is skipped in effect for radar mode, which draws whether or not the sphere
            // is visible.
            Global.camFollow.cameraFrustrum.Contains(ref boundSphere, out contains);

            if(contains != ContainmentType.Disjoint || modeRadar)
            {
                if(!modeRadar)
                {
                    foreach (ModelMesh mesh in this.Model.Meshes)
                    {
                        foreach (BasicEffect effect in mesh.Effects)
                        {
                            effect.EnableDefaultLighting();
                            effect.PreferPerPixelLighting = this.preferPerPixelLighting;
                            // Texturing is switched on only when a texture was loaded.
                            effect.TextureEnabled = this.Texture != null;
                            if (this.Texture != null)
                            {
                                effect.Texture = this.Texture;
                            }

                            effect.View = Global.camFollow.m_viewMatrix;
                            effect.Projection = Global.camFollow.m_projMatrix;

                            // The counter goes up once for each effect of each mesh drawn.
                            Global.m_iCountDebug1 = Global.m_iCountDebug1 + 1;
                            effect.World = this.FinalWorldTransforms;
                        }

                        mesh.Draw();
                    }
                }
                else if(modeRadar)
                {
                    basicEffect.View = Global.camFollow.m_viewRadarMatrix;
                    basicEffect.Projection = Global.camFollow.m_projRadarMatrix;
                    basicEffect.World = FinalWorldTransforms;

                    GraphicsDevice bufferGraphicsDevice = basicEffect.GraphicsDevice;
                    // Depth testing and opaque blending are reset first, so device state left by
                    // earlier drawing does not change how the cube is drawn.
                    bufferGraphicsDevice.DepthStencilState = DepthStencilState.Default;
                    bufferGraphicsDevice.BlendState = BlendState.Opaque;

                    this.GraphicsDevice.SetVertexBuffer(goodiesCube.vertexBuffer);
                    this.GraphicsDevice.Indices = goodiesCube.indexBuffer;

                    foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
                    {
                        pass.Apply();
                        // The whole cube is drawn as an indexed triangle list, once per pass of
                        // the effect's technique.
                        this.GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, goodiesCube.verticesCount, 0, goodiesCube.primitiveCount);
                    }
                }

                // The base Draw is reached only when something was drawn this frame.
                base.Draw(gameTime);
            }
        }
    }
}
