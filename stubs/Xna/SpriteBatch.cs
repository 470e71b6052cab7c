// Stand-in for Microsoft.Xna.Framework.Graphics SpriteBatch and SpriteFont (XNA 4.0): a batch that draws nothing and a font known by its loaded asset.
namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteFont
    {
    }

    public class SpriteBatch : GraphicsResource
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
        }

        public void Begin()
        {
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
        }

        public void End()
        {
        }
    }
}
