// Stand-in for Microsoft.Xna.Framework.MathHelper (XNA 4.0) for the editor on Mono.
using System;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float PiOver4 = (float)(Math.PI / 4);

        public static float Clamp(float value, float min, float max)
        {
            return value > max ? max : (value < min ? min : value);
        }
    }
}
