// Stand-in for the XNA 4.0 render states (Microsoft.Xna.Framework.Graphics BlendState, DepthStencilState, RasterizerState): plain values.
namespace Microsoft.Xna.Framework.Graphics
{
    public enum CullMode
    {
        None,
        CullCounterClockwiseFace
    }

    public enum FillMode
    {
        Solid,
        WireFrame
    }

    public class BlendState
    {
        /// <summary>
        /// Both presets, like the depth ones below, carry no settings, whereas XNA's differ in
        /// blending and depth testing.
        /// </summary>
        public static readonly BlendState Opaque = new BlendState();
        public static readonly BlendState AlphaBlend = new BlendState();
    }

    public class DepthStencilState
    {
        public static readonly DepthStencilState Default = new DepthStencilState();
        public static readonly DepthStencilState None = new DepthStencilState();
    }

    public class RasterizerState
    {
        public static readonly RasterizerState CullNone = new RasterizerState { CullMode = CullMode.None };
        public static readonly RasterizerState CullCounterClockwise = new RasterizerState();

        public RasterizerState()
        {
            CullMode = CullMode.CullCounterClockwiseFace;
        }

        public CullMode CullMode { get; set; }
        public FillMode FillMode { get; set; }
    }
}
