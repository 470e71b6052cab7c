/*
 * Checks that options written by SaveOption come back through LoadOption, both when set directly
 * and when edited on the option screen, and that closing a sound loop still works after the music
 * is turned off. xUnit builds a new instance for every test and disposes it afterwards, so the
 * field snapshot and Dispose wrap each test separately.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using GameManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ElriRen.Tests
{
    /// <summary>
    /// Keeps the option file and the Globals the tests change, and puts them back afterwards.
    /// </summary>
    public class OptionTests : IDisposable
    {
        const string file = "Options.dat";
        /// <summary>
        /// Null when no option file existed, which Dispose takes as leaving no file behind.
        /// </summary>
        readonly byte[] savedFile;
        /// <summary>
        /// These initialisers read the Globals when the instance is built, before the test body
        /// changes them.
        /// </summary>
        readonly int series = Global.CurrentSeries, level = Global.CurrentLevel;
        readonly string name = Global.playerName;
        readonly bool accelerometer = Global.UseAccelerometer, music = Global.UseMusic,
                      tiltView = Global.UseTiltView, unlockAll = Global.UnlockAll;

        public OptionTests()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (storage.FileExists(file))
                {
                    using (Stream stream = storage.OpenFile(file, FileMode.Open))
                    using (MemoryStream copy = new MemoryStream())
                    {
                        // The whole file is copied into memory because the storage stream closes
                        // at the end of the using block.
                        stream.CopyTo(copy);
                        savedFile = copy.ToArray();
                    }
                }
            }
        }

        public void Dispose()
        {
            Global.CurrentSeries = series;
            Global.CurrentLevel = level;
            Global.playerName = name;
            Global.UseAccelerometer = accelerometer;
            Global.UseMusic = music;
            Global.UseTiltView = tiltView;
            Global.UnlockAll = unlockAll;
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                // Deleted first, so a file the test wrote never outlasts it, even when there was
                // none to restore.
                if (storage.FileExists(file))
                    storage.DeleteFile(file);
                if (savedFile != null)
                    using (Stream stream = storage.CreateFile(file))
                        stream.Write(savedFile, 0, savedFile.Length);
            }
        }

        [Fact]
        public void OptionsRoundTripWithEmptyName()
        {
            Global.CurrentSeries = 2;
            Global.CurrentLevel = 3;
            Global.playerName = "";
            Global.UseAccelerometer = true;
            Global.UseMusic = false;
            Global.UseTiltView = true;
            Global.UnlockAll = true;
            Global.SaveOption();

            // Every value set here differs from the one saved, so each field in the assertion
            // proves that it was read back; the name checks that an empty string comes back empty.
            Global.CurrentSeries = 1;
            Global.CurrentLevel = 1;
            Global.playerName = "Pacman";
            Global.UseAccelerometer = false;
            Global.UseMusic = true;
            Global.UseTiltView = false;
            Global.UnlockAll = false;
            Global.LoadOption();

            Assert.Equal((2, 3, "", true, false, true, true),
                (Global.CurrentSeries, Global.CurrentLevel, Global.playerName, Global.UseAccelerometer,
                 Global.UseMusic, Global.UseTiltView, Global.UnlockAll));
        }

        [Fact]
        public void TypedNameAndToggleSurviveSaveAndLoad()
        {
            TestGame.Run(g =>
            {
                Global.playerName = "Pac";
                Global.UseTiltView = false;
                ScreenManager manager = new ScreenManager(g);
                manager.Initialize();
                OptionMenuScreen screen = new OptionMenuScreen();
                manager.AddScreen(screen, null);

                // The window raises TextInput for typed characters and for Backspace.
                MethodInfo onTextInput = typeof(GameWindow).GetMethod("OnTextInput",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                foreach (TextInputEventArgs e in new[] { new TextInputEventArgs('k', Keys.K),
                    new TextInputEventArgs('\b', Keys.Back), new TextInputEventArgs('m', Keys.M) })
                {
                    onTextInput.Invoke(g.Window, new object[] { e });
                }

                // Down twice to the tilt view entry, Enter toggles it, Escape saves and leaves.
                foreach (Keys key in new[] { Keys.Down, Keys.Down, Keys.Enter, Keys.Escape })
                {
                    InputState input = new InputState();
                    input.CurrentKeyboardStates[0] = new KeyboardState(key);
                    screen.HandleInput(input);
                }
            });

            // The Globals are reset to other values, so LoadOption must supply the ones Escape
            // saved.
            Global.playerName = "Pacman";
            Global.UseTiltView = false;
            Global.LoadOption();

            Assert.Equal("Pacm", Global.playerName);
            Assert.True(Global.UseTiltView);
        }

        [Fact]
        public void ALoopStartedBeforeTheMusicIsTurnedOffIsStillClosed()
        {
            TestGame.Run(g =>
            {
                Global.UseMusic = true;
                // Loop 0 starts while music is on; turning music off afterwards must not make
                // LPGClose skip disposing it.
                SoundEffectInstance loop = AudioManager.LPGPlay(0);
                Global.UseMusic = false;
                AudioManager.LPGClose(loop);

                Assert.True(loop.IsDisposed);
            });
        }
    }
}
