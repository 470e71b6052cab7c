/*
 * Loads, through the content manager, every asset name the game code asks for, using the loader
 * that matches its kind, and fails on the first one that does not load, naming it. Assets builds
 * the list by pairing a kind with the folder and the file name, and makes the skybox names from
 * every sky combined with every face.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace ElriRen.Tests
{
    public class ContentTests
    {
        static IEnumerable<(string kind, string asset)> Of(string kind, string folder, params string[] names)
        {
            // The folder is prefixed exactly as given, so each call must pass its trailing
            // separator.
            return names.Select(n => (kind, folder + n));
        }

        static IEnumerable<(string kind, string asset)> Assets()
        {
            string[] skies = { "autumn", "brightday2", "grandcanyon", "hills", "mars", "sahara", "snow", "terrain" };
            string[] faces = { "front", "back", "left", "right", "top", "bottom" };
            return Of("font", @"Fonts\", "Font", "MenuFont", "LittleBoldFont", "DebugFont")
                .Concat(Of("texture", @"Images\", "titleScreen", "PacmanLife", "GhostDead", "PacmanAttack", "ArrowRight",
                    "ArrowLeft", "ArrowTop", "ArrowBot", "JoyRight", "JoyLeft", "JoyUp", "JoyDown", "JoyNone"))
                .Concat(Of("texture", @"Textures\", @"Backgrounds\gray", @"Wall\t1", @"Wall\t2", @"Wall\t3", @"Wall\t4",
                    "MarbleYellow", "MarbleRed", "MarbleBlue", "MarbleOrange", "MarbleViolet", "MarbleBlack",
                    "tissu1", "tissu2", "tissu3"))
                .Concat(Of("texture", @"Textures\Skybox\", skies.SelectMany(s => faces.Select(f => s + "_" + f)).ToArray()))
                .Concat(Of("model", @"Models\", "Pacman", "PacmanRond", "Ghost1", "Ghost2", "Ghost3"))
                .Concat(Of("sound", "Sounds/", "1XVa0015", "7SW00125", "7XV00234", "8MX00048", "8QX00050", "8RX00018",
                    "8RX00019", "attente", "briefcase-lock-4", "Explosion6", "handbag-lock-4", "MarbleHit", "trap-door-1",
                    "whip-whoosh-03", "7XV00249", "7XV00250", "7XV00251"))
                .Concat(Of("song", @"Music\", "Track1"));
        }

        [Fact]
        public void EveryAssetTheCodeLoadsIsBuilt()
        {
            TestGame.Run(g =>
            {
                // The tuple of kind and asset decides the loader; the kind strings must match the
                // case labels below exactly.
                foreach (var (kind, asset) in Assets())
                {
                    try
                    {
                        switch (kind)
                        {
                            case "font": g.Content.Load<SpriteFont>(asset); break;
                            case "model": g.Content.Load<Model>(asset); break;
                            case "sound": g.Content.Load<SoundEffect>(asset); break;
                            case "song": g.Content.Load<Song>(asset); break;
                            // Every kind not matched above, here only texture, is loaded as
                            // Texture2D.
                            default: g.Content.Load<Texture2D>(asset); break;
                        }
                    }
                    catch (Exception e)
                    {
                        // The first asset that fails ends the test, and the message gives that
                        // asset together with the loader's error.
                        Assert.Fail(asset + ": " + e.Message);
                    }
                }
            });
        }
    }
}
