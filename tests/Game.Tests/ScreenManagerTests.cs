/*
 * Checks that a ScreenManager loads screens added before it initializes, gives input only to the
 * top screen, and keeps an exiting screen until its off transition has run out. A Probe screen
 * records its load, unload and input calls and the focus flags it last saw. Its Update clears
 * GotInput, so a true GotInput after a manager Update means HandleInput ran after that frame's
 * Update.
 */
using System;
using GameManagement;
using Microsoft.Xna.Framework;
using Xunit;

namespace ElriRen.Tests
{
    public class ScreenManagerTests
    {
        class Probe : BaseScreen
        {
            public bool Loaded, Unloaded, GotInput, OtherHasFocus, Covered;

            /// <summary>
            /// The off time sets how long an exiting Probe lingers: 0.05 s outlasts one 33 ms frame
            /// but not two, and zero outlasts none.
            /// </summary>
            public Probe(double offSeconds)
            {
                TransitionOffTime = TimeSpan.FromSeconds(offSeconds);
            }

            public override void LoadContent() { Loaded = true; }
            public override void UnloadContent() { Unloaded = true; }
            public override void HandleInput(InputState input) { GotInput = true; }

            public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
            {
                GotInput = false;
                OtherHasFocus = otherScreenHasFocus;
                Covered = coveredByOtherScreen;
                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }
        }

        [Fact]
        public void OnlyTheTopScreenTakesInputAndAnExitedScreenGoesAfterItsTransition()
        {
            TestGame.Run(g =>
            {
                ScreenManager manager = new ScreenManager(g);
                Probe bottom = new Probe(0), top = new Probe(0.05);
                // Added before the manager has its content, as ElriRen's constructor does.
                manager.AddScreen(bottom, null);
                Assert.False(bottom.Loaded);
                manager.Initialize();
                Assert.True(bottom.Loaded);
                manager.AddScreen(top, null);
                GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(33));

                manager.Update(frame);
                Assert.True(top.GotInput);
                Assert.False(top.Covered);
                Assert.False(bottom.GotInput);
                // The top screen was added over the bottom one, so the bottom sees another screen
                // holding focus and covering it.
                Assert.True(bottom.OtherHasFocus && bottom.Covered);
                // GetScreens lists the screens bottom first, in the order they were added.
                Assert.Equal(new BaseScreen[] { bottom, top }, manager.GetScreens());

                // 33 of the 50 ms off transition: the top stays, but the input goes below.
                top.ExitScreen();
                manager.Update(frame);
                Assert.Equal(ScreenState.TransitionOff, top.ScreenState);
                Assert.Equal(2, manager.GetScreens().Length);
                Assert.True(bottom.GotInput);

                // A second 33 ms frame brings the transition to 66 ms, past the 50 ms off time, so
                // the top is removed and its content unloaded.
                manager.Update(frame);
                Assert.Equal(new BaseScreen[] { bottom }, manager.GetScreens());
                Assert.True(top.Unloaded);
            });
        }
    }
}
