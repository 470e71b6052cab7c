/*
 * Loads a model by name from the shared content manager, plus an optional texture, and draws it in
 * the editor at a fixed placement. The constructor turns an Axis value into a unit direction
 * through the six-entry Orientation table. It then builds FinalWorldTransforms once from the
 * scale, the position, that direction and the edit camera's up vector. Draw sets up every
 * BasicEffect of every mesh with lighting, the optional texture, view and projection. It then
 * combines the stored transform with the world matrix the caller supplies.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ElriRen
{
  public class EditGoodies
    {
        private string modelName;
        private string textureName;

        protected bool preferPerPixelLighting;

        public Model Model;
        public Texture2D Texture;

        public CubeDeco goodiesCube;

        public bool modeModel = true;
     
        /// <summary>
        /// Filled in the constructor with one absolute transform per bone of the loaded model.
        /// </summary>
        public Matrix[] AbsoluteBoneTransforms;
        /// <summary>
        /// Computed once in the constructor; Draw reads only this matrix, so changing Position or
        /// Direction afterwards does not move what is drawn.
        /// </summary>
        public Matrix FinalWorldTransforms;

        public Vector3 Position = Vector3.Zero;
        public Vector3 Direction = Vector3.Zero;
        public Vector3 Rotation = Vector3.Zero;
        public Vector3 Velocity = Vector3.Zero;
        public Vector3 Acceleration = Vector3.Zero;

        public Matrix OriginalWorldTransforms = Matrix.Identity;

        public float Scale = 1.0f;
        public BoundingSphere boundSphere;

        /// <summary>
        /// Indexed by the Axis value cast to int, so that value must fall in 0 to 5 or the
        /// constructor throws IndexOutOfRangeException.
        /// </summary>
        private Vector3[] Orientation = new Vector3[6]
                                   {
                                     new Vector3(1, 0, 0),
                                     new Vector3(0, 1, 0),
                                     new Vector3(0, 0, 1),
                                     new Vector3(-1, 0, 0),
                                     new Vector3(0, -1, 0),
                                     new Vector3(0, 0, -1),
                                   };


    public EditGoodies(Vector3 scale,
                          Vector3 position, 
                          Axis direction,
                          string modelName, string textureName)
        {
            // Set model property
            modeModel = true;
            this.Position = position;
            this.Direction = Orientation[(int)direction];
            this.modelName = modelName;
            this.textureName = textureName;

            // The asset path is "Models\" plus the name; the content manager throws if no such
            // asset exists.
            Model = Global.Content.Load <Model>(@"Models\" + modelName);

            // A null or empty name skips texturing and leaves Texture null, so Draw does not touch
            // the effects' texture settings.
            if (!string.IsNullOrEmpty(textureName))
            {
                Texture = Global.Content.Load<Texture2D>(@"Textures\" + textureName);
            }

            // The array is sized to the bone count because CopyAbsoluteBoneTransformsTo needs room
            // for one matrix per bone.
            AbsoluteBoneTransforms = new Matrix[Model.Bones.Count];
            Model.CopyAbsoluteBoneTransformsTo(AbsoluteBoneTransforms);
            // In XNA's row-vector order the scale applies first; the world matrix then turns the
            // model to face Direction, with the camera's up vector as up, and moves it to
            // Position.
            FinalWorldTransforms = Matrix.CreateScale(scale) *
                                                   Matrix.CreateWorld(Position,Direction, Global.camEdit.m_Up);
        }
        public void Draw(Matrix viewMatrix, Matrix projectionMatrix, Matrix world , GameTime gameTime)
        {
            foreach (ModelMesh mesh in Model.Meshes)
            {
                // The cast assumes every mesh effect is a BasicEffect; any other effect type
                // throws InvalidCastException.
                foreach (BasicEffect currentEffect in mesh.Effects)
                {
                    currentEffect.EnableDefaultLighting();
                    currentEffect.PreferPerPixelLighting = false;

                    if (Texture != null)
                    {
                        currentEffect.TextureEnabled = true;
                        currentEffect.Texture = Texture;
                    }

                    // Set the view and projection of the effect
                    currentEffect.View = viewMatrix;
                    currentEffect.Projection = projectionMatrix;

                    // Set the world of the effect
                    currentEffect.World = FinalWorldTransforms * world;
                    GraphicsDevice device = currentEffect.GraphicsDevice;

                    currentEffect.Alpha = 1f;
                    // Opaque blending together with Alpha set to 1 draws each mesh without
                    // transparency.
                    device.BlendState = BlendState.Opaque;
                    mesh.Draw();
                }
            }

        }
       
    }
}
