// Stand-in for Microsoft.Xna.Framework.Input.Touch.GestureSample (XNA 4.0): the editor has no touch input.
namespace Microsoft.Xna.Framework.Input.Touch
{
    public struct GestureSample
    {
    }
}
