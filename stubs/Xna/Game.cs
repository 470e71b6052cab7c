// Stand-in for Microsoft.Xna.Framework.Game (XNA 4.0): the editor runs no game; the type is only named by CamFollow's constructor.
namespace Microsoft.Xna.Framework
{
    public class Game
    {
    }
}
