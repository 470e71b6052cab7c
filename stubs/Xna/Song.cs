// Stand-in for Microsoft.Xna.Framework.Media.Song (XNA 4.0): a track the content folder holds; the editor plays none.
namespace Microsoft.Xna.Framework.Media
{
    public sealed class Song
    {
        Song()
        {
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
}
