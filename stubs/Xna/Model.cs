// Stand-in for the XNA 4.0 Model (Microsoft.Xna.Framework.Graphics Model, ModelBone, ModelMesh): a root bone and one mesh with one BasicEffect, drawing nothing.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class ModelBone
    {
        public int Index { get; set; }
        public Matrix Transform { get; set; }
    }

    public class ModelMesh
    {
        public ModelMesh()
        {
            Effects = new List<Effect>();
        }

        public List<Effect> Effects { get; private set; }

        /// <summary>
        /// Empty here, whereas XNA's ModelMesh.Draw draws each mesh part with its effect.
        /// </summary>
        public void Draw()
        {
        }
    }

    public class Model
    {
        internal Model(GraphicsDevice graphicsDevice)
        {
            Bones = new List<ModelBone> { new ModelBone { Index = 0, Transform = Matrix.Identity } };
            ModelMesh mesh = new ModelMesh();
            mesh.Effects.Add(new BasicEffect(graphicsDevice));
            Meshes = new List<ModelMesh> { mesh };
        }

        public List<ModelBone> Bones { get; private set; }
        public List<ModelMesh> Meshes { get; private set; }

        /// <summary>
        /// Each bone's transform.
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            // Copies each bone's local transform, whereas XNA combines it with the transforms of
            // its parents.
            foreach (ModelBone bone in Bones)
            {
                destinationBoneTransforms[bone.Index] = bone.Transform;
            }
        }
    }
}
