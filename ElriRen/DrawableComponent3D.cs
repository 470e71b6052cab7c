/*
 * Holds one model with its placement and draws it in either the main view or the radar.
 * LoadContent loads the model and an optional texture and caches the bone transforms once. Update
 * rebuilds the world matrix and moves the bounding sphere centre to Position every frame.
 * Draw(GameTime, bool) combines that matrix with the follow camera's main or radar matrices, so it
 * shows the pose from the last Update and needs LoadContent to have run first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ElriRen
{
    /// <summary>
    /// A model placed in the maze, drawn with the follow camera or, on the radar, with the radar
    /// camera.
    /// </summary>
    public class DrawableComponent3D : DrawableGameComponent
    {
        public Vector3 Position = Vector3.Zero;
        public Vector3 Direction = Vector3.Forward;
        public Vector3 Up = Vector3.Up;
        /// <summary>
        /// Yaw, pitch and roll in radians, read in X, Y, Z order by UpdateFinalWorldTransform.
        /// </summary>
        public Vector3 Rotation = Vector3.Zero;
        public Vector3 Velocity = Vector3.Zero;
        public Vector3 Acceleration = Vector3.Zero;
        public float Scale = 1.0f;
        /// <summary>
        /// Extra scale used only when drawing on the radar, on top of FinalWorldTransforms.
        /// </summary>
        public float RadarScale = 1.0f;
        public Matrix FinalWorldTransforms = Matrix.Identity;
        /// <summary>
        /// Update only moves its Center; this class never sets its Radius.
        /// </summary>
        public BoundingSphere boundSphere;
        /// <summary>
        /// Passed to every effect as EmissiveColor on each draw; zero adds no self-lit colour.
        /// </summary>
        public Vector3 emmissiveColor = Vector3.Zero;

        public Model Model;
        public Texture2D Texture;
        /// <summary>
        /// Absolute transform of each bone, indexed by bone index, copied once at load and reused
        /// on every draw.
        /// </summary>
        private Matrix[] boneTransforms;

        private string modelName;
        private string textureName;

        public DrawableComponent3D(GameplayScreen gamePlayScreen, string modelName, string textureName)
            : base(gamePlayScreen.ScreenManager.Game)
        {
            this.modelName = modelName;
            this.textureName = textureName;
        }

        protected override void LoadContent()
        {
            // Paths are relative to the Models and Textures content folders. A null or empty
            // texture name leaves Texture null, so the effects keep their own texture settings.
            Model = Game.Content.Load<Model>("Models\\" + modelName);
            boneTransforms = new Matrix[Model.Bones.Count];
            Model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            if (!string.IsNullOrEmpty(textureName))
            {
                Texture = Game.Content.Load<Texture2D>("Textures\\" + textureName);
            }
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            UpdateFinalWorldTransform();
            base.Update(gameTime);
        }

        protected virtual void UpdateFinalWorldTransform()
        {
            // Scale, then rotate, then translate, so the model turns about its own origin before
            // it is moved to Position.
            FinalWorldTransforms = Matrix.CreateScale(Scale)
                * Matrix.CreateFromYawPitchRoll(Rotation.X, Rotation.Y, Rotation.Z)
                * Matrix.CreateTranslation(Position);
            boundSphere.Center = Position;
        }

        public void Draw(GameTime gameTime, bool modeRadar)
        {
            Matrix world = FinalWorldTransforms;
            Matrix view = Global.camFollow.m_viewMatrix;
            Matrix projection = Global.camFollow.m_projMatrix;
            // Radar drawing swaps in the radar camera matrices and is never culled. The main view
            // skips the model when its bounding sphere lies wholly outside the follow camera
            // frustum.
            if (modeRadar)
            {
                // The radar scale multiplies first, so it enlarges the model about its own origin
                // before the world matrix places it.
                world = Matrix.CreateScale(RadarScale) * FinalWorldTransforms;
                view = Global.camFollow.m_viewRadarMatrix;
                projection = Global.camFollow.m_projRadarMatrix;
            }
            else if (Global.camFollow.cameraFrustrum.Contains(boundSphere) == ContainmentType.Disjoint)
            {
                return;
            }

            // Set before every model because SpriteBatch drawing turns depth testing off.
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    // Lighting, texture and matrices are written on every draw. Instances that
                    // share one loaded Model therefore each overwrite these settings before
                    // drawing.
                    effect.EnableDefaultLighting();
                    effect.PreferPerPixelLighting = false;
                    if (Texture != null)
                    {
                        effect.TextureEnabled = true;
                        effect.Texture = Texture;
                    }
                    effect.EmissiveColor = emmissiveColor;
                    // The bone transform places each mesh within the model, and the world matrix
                    // then places the whole model.
                    effect.World = boneTransforms[mesh.ParentBone.Index] * world;
                    effect.View = view;
                    effect.Projection = projection;
                }
                mesh.Draw();
            }
            base.Draw(gameTime);
        }
    }
}
