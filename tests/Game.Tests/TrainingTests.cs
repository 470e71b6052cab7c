/*
 * Plays the first training level in a GameplayScreen and checks its pause points. The hero should
 * stop at a step, a tap on the popup's OK should close that step, and closing some steps should
 * make others active. Helpers start the level through the global settings and tap OK through the
 * screen's private OK rectangle. They also spell out the active steps as a string of their Ids, so
 * one assert can check the whole set.
 */
using System;
using System.Linq;
using System.Reflection;
using GameManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace ElriRen.Tests
{
    public class TrainingTests
    {
        static readonly GameTime frame = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1 / 30.0));

        static GameplayScreen PlayTraining(ElriRen g)
        {
            Global.ModeUser = false;
            Global.RunTestMaze = SelectAndLoadingScreen.LevelFile(1, 1);
            GameplayScreen screen = new GameplayScreen();
            screen.ScreenManager = TestGame.Screens(g);
            screen.LoadAssets();
            TestGame.Screens(g).AddScreen(screen, null);
            screen.IsStartScreen = false;
            return screen;
        }

        /// <summary>Draws the popup, then taps its OK area.</summary>
        static void TapOk(GameplayScreen screen)
        {
            screen.Draw(frame);
            // The field is private, so it is read by reflection and unboxed. If it were renamed,
            // GetField would return null and the GetValue call would throw.
            Rectangle ok = (Rectangle)typeof(GameplayScreen).GetField("rectTrainingOk", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
            InputState input = new InputState();
            input.Gestures.Add(new GestureSample(GestureType.Tap, TimeSpan.Zero, ok.Center.ToVector2(), Vector2.Zero, Vector2.Zero, Vector2.Zero));
            screen.HandleInput(input);
        }

        static string Active(GameplayScreen screen)
        {
            // Joins the Ids of the active steps in list order; for example, the result is "ABC"
            // while A, B and C are all active.
            return string.Concat(screen.ListPausePoint.Where(t => t.Active).Select(t => t.Id));
        }

        [Fact]
        public void PlayingTheTrainingMazeStopsTheHeroAtStepAUntilOk()
        {
            TestGame.Run(g =>
            {
                GameplayScreen screen = PlayTraining(g);
                Assert.True(screen.IsTraining);
                Assert.Equal("ABC", Active(screen));

                // The loop runs at most 300 frames of 1/30 s, ten seconds of play, and ends on the
                // first frame that pauses.
                for (int i = 0; i < 300 && !screen.IsTrainingPause; i++)
                {
                    screen.Update(frame, false, false);
                }
                Assert.Equal("A", screen.pointTraining.Id);
                // Step A is expected to catch the hero at cell (3,0,0).
                Assert.Equal(new Vector3(3, 0, 0), new Vector3(screen.pacman.CurrentI, screen.pacman.CurrentJ, screen.pacman.CurrentK));

                TapOk(screen);
                Assert.False(screen.IsTrainingPause);
                Assert.Equal("BC", Active(screen));
            });
        }

        [Fact]
        public void ClosingCOpensDAndE_DOpensF_FOpensG()
        {
            TestGame.Run(g =>
            {
                GameplayScreen screen = PlayTraining(g);
                foreach (string id in new[] { "C", "D", "F" })
                {
                    // The hero is put on the step's cell and runs into it.
                    screen.pacman.Position = screen.ListPausePoint.First(t => t.Id == id).Position;
                    screen.pacman.NewPosition(new GameTime(TimeSpan.Zero, TimeSpan.Zero), 0.0f);
                    screen.Update(frame, false, false);
                    Assert.Equal(id, screen.pointTraining.Id);
                    TapOk(screen);
                }
                // Closing C adds D and E to ABC, giving ABDE. Closing D adds F, giving ABEF.
                // Closing F adds G, giving ABEG.
                Assert.Equal("ABEG", Active(screen));
            });
        }
    }
}
