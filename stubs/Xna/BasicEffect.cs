// Stand-in for the XNA 4.0 effects (Microsoft.Xna.Framework.Graphics Effect, BasicEffect, passes, lights): they keep their settings and draw nothing.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class EffectPass
    {
        public void Apply()
        {
        }
    }

    public class EffectPassCollection : List<EffectPass>
    {
    }

    public class EffectTechnique
    {
        public EffectTechnique()
        {
            Passes = new EffectPassCollection { new EffectPass() };
        }

        public EffectPassCollection Passes { get; private set; }
    }

    public class Effect : GraphicsResource
    {
        public Effect(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
            CurrentTechnique = new EffectTechnique();
        }

        public EffectTechnique CurrentTechnique { get; private set; }
    }

    public class DirectionalLight
    {
        public bool Enabled { get; set; }
        public Vector3 Direction { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 SpecularColor { get; set; }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device) : base(device)
        {
            World = View = Projection = Matrix.Identity;
            DiffuseColor = Vector3.One;
            SpecularColor = Vector3.One;
            SpecularPower = 16;
            Alpha = 1;
            DirectionalLight0 = new DirectionalLight();
            DirectionalLight1 = new DirectionalLight();
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public Vector3 EmissiveColor { get; set; }
        public Vector3 SpecularColor { get; set; }
        public float SpecularPower { get; set; }
        public float Alpha { get; set; }
        public bool LightingEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }
        public bool TextureEnabled { get; set; }
        public bool VertexColorEnabled { get; set; }
        public Texture2D Texture { get; set; }
        public DirectionalLight DirectionalLight0 { get; private set; }
        public DirectionalLight DirectionalLight1 { get; private set; }

        /// <summary>
        /// Turns lighting and the directional lights on.
        /// </summary>
        public void EnableDefaultLighting()
        {
            // XNA's EnableDefaultLighting also sets an ambient color and gives its three
            // directional lights fixed directions and colors; this stub only switches lighting and
            // its two lights on, leaving their directions and colors as they were.
            LightingEnabled = true;
            DirectionalLight0.Enabled = DirectionalLight1.Enabled = true;
        }
    }
}
