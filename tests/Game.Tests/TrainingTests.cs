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
            GameplayScreen game = new GameplayScreen();
            game.ScreenManager = TestGame.Screens(g);
            game.LoadAssets();
            TestGame.Screens(g).AddScreen(game, null);
            game.IsStartScreen = false;
            return game;
        }

        /// <summary>Draws the popup, then taps its OK area.</summary>
        static void TapOk(GameplayScreen game)
        {
            game.Draw(frame);
            Rectangle ok = (Rectangle)typeof(GameplayScreen).GetField("rectTrainingOk", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            InputState input = new InputState();
            input.Gestures.Add(new GestureSample(GestureType.Tap, TimeSpan.Zero, ok.Center.ToVector2(), Vector2.Zero, Vector2.Zero, Vector2.Zero));
            game.HandleInput(input);
        }

        static string Active(GameplayScreen game)
        {
            return string.Concat(game.ListPausePoint.Where(t => t.Active).Select(t => t.Id));
        }

        [Fact]
        public void PlayingTheTrainingMazeStopsTheHeroAtStepAUntilOk()
        {
            TestGame.Run(g =>
            {
                GameplayScreen game = PlayTraining(g);
                Assert.True(game.IsTraining);
                Assert.Equal("ABC", Active(game));

                for (int i = 0; i < 300 && !game.IsTrainingPause; i++)
                {
                    game.Update(frame, false, false);
                }
                Assert.Equal("A", game.pointTraining.Id);
                Assert.Equal(new Vector3(3, 0, 0), new Vector3(game.pacman.CurrentI, game.pacman.CurrentJ, game.pacman.CurrentK));

                TapOk(game);
                Assert.False(game.IsTrainingPause);
                Assert.Equal("BC", Active(game));
            });
        }

        [Fact]
        public void ClosingCOpensDAndE_DOpensF_FOpensG()
        {
            TestGame.Run(g =>
            {
                GameplayScreen game = PlayTraining(g);
                foreach (string id in new[] { "C", "D", "F" })
                {
                    // The hero is put on the step's cell and runs into it.
                    game.pacman.Position = game.ListPausePoint.First(t => t.Id == id).Position;
                    game.pacman.NewPosition(new GameTime(TimeSpan.Zero, TimeSpan.Zero), 0.0f);
                    game.Update(frame, false, false);
                    Assert.Equal(id, game.pointTraining.Id);
                    TapOk(game);
                }
                Assert.Equal("ABEG", Active(game));
            });
        }
    }
}
