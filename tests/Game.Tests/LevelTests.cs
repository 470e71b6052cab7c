using System;
using System.Collections.Generic;
using GameManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace ElriRen.Tests
{
    public class LevelTests
    {
        static void OnlyFirstLevelOpen()
        {
            Global.ModeUser = false;
            Global.UnlockAll = false;
            Global.CurrentSeries = 1;
            Global.CurrentLevel = 1;
            Array.Clear(Global.GameLevelUnLock);
            Global.GameLevelUnLock[0, 0] = true;
        }

        static void Press(BaseScreen screen, Keys key)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(key);
            screen.HandleInput(input);
        }

        [Fact]
        public void TheChooserListsTheShippedLevelsAndALockedOneCannotBeChosen()
        {
            OnlyFirstLevelOpen();
            Global.RunTestMaze = null;
            SelectAndLoadingScreen chooser = new SelectAndLoadingScreen();
            chooser.Update(new GameTime(), false, false);
            Assert.Equal("Training", Global.GameLevelTitle[0, 0]);
            Assert.True(Global.GameLevelExist[0, 2] && Global.GameLevelExist[1, 0] && !Global.GameLevelExist[0, 3]);

            // The entries are 1-1 (the current one), then 1-2, which is locked.
            Press(chooser, Keys.Down);
            Press(chooser, Keys.Enter);
            Assert.Null(Global.RunTestMaze);

            Press(chooser, Keys.Up);
            Press(chooser, Keys.Enter);
            Assert.EndsWith("S1L1.b3d", Global.RunTestMaze);
        }

        [Fact]
        public void TheNextLevelFollowsInTheSeriesThenOpensTheNextSeries()
        {
            OnlyFirstLevelOpen();
            Array.Clear(Global.GameLevelExist);
            Global.GameLevelExist[0, 0] = Global.GameLevelExist[0, 1] = Global.GameLevelExist[1, 0] = true;

            SelectAndLoadingScreen.UnlockNextLevel();
            Assert.True(Global.GameLevelUnLock[0, 1]);
            Assert.Equal((1, 2), (Global.CurrentSeries, Global.CurrentLevel));

            SelectAndLoadingScreen.UnlockNextLevel();
            Assert.True(Global.GameLevelUnLock[1, 0]);
            Assert.Equal((2, 1), (Global.CurrentSeries, Global.CurrentLevel));
        }

        [Fact]
        public void AWonGameRecordsTheScoreAndOpensTheNextLevel()
        {
            TestGame.Run(g =>
            {
                OnlyFirstLevelOpen();
                Global.CurrentLevel = 2;
                Array.Clear(Global.GameLevelExist);
                Global.GameLevelExist[0, 1] = Global.GameLevelExist[0, 2] = true;
                Global.playerName = "Tester";
                HighScore.HighScores = new List<HighScore>();
                Global.RunTestMaze = SelectAndLoadingScreen.LevelFile(1, 2);
                GameplayScreen game = new GameplayScreen();
                game.ScreenManager = TestGame.Screens(g);
                game.LoadAssets();
                TestGame.Screens(g).AddScreen(game, null);
                game.IsStartScreen = false;

                game.resteGoodies = 0;
                GameTime frame = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1 / 30.0));
                game.Update(frame, false, false);
                game.Draw(frame);
                Assert.True(game.IsGameOver);
                InputState input = new InputState();
                input.Gestures.Add(new GestureSample(GestureType.Tap, TimeSpan.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero));
                game.HandleInput(input);

                HighScore best = HighScore.SearchHighScore(1, 2);
                Assert.Equal("Tester", best.Name);
                Assert.Equal(game.Score, best.Score);
                Assert.True(best.Score > 0);
                Assert.True(Global.GameLevelUnLock[0, 2]);
                Assert.Equal((1, 3), (Global.CurrentSeries, Global.CurrentLevel));
            });
        }
    }
}
