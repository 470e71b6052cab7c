/*
 * Checks choosing, unlocking and scoring levels through the static Global tables of existing,
 * unlocked and titled levels, indexed [series − 1, level − 1]. OnlyFirstLevelOpen resets that
 * shared state at the start of each test. Press sends a screen one frame with one key down and
 * nothing held from the frame before. The tests cover the chooser, how UnlockNextLevel steps
 * through a series and then on to the next, the score and unlock for a won level, and the paging
 * of the high-score screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
            // Game levels, not user ones, and no unlock-all override, so the lock arrays alone
            // decide what can be chosen.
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
            // LastKeyboardStates stays at its default, so the key counts as newly pressed.
            input.CurrentKeyboardStates[0] = new KeyboardState(key);
            screen.HandleInput(input);
        }

        [Fact]
        public void TheChooserListsTheShippedLevelsAndALockedOneCannotBeChosen()
        {
            OnlyFirstLevelOpen();
            Global.RunTestMaze = null;
            SelectAndLoadingScreen chooser = new SelectAndLoadingScreen();
            // After one update, series 1 holds levels 1 to 3 but no level 4, and series 2 has a
            // level 1.
            chooser.Update(new GameTime(), false, false);
            Assert.Equal("Training", Global.GameLevelTitle[0, 0]);
            Assert.True(Global.GameLevelExist[0, 2] && Global.GameLevelExist[1, 0] && !Global.GameLevelExist[0, 3]);

            // The entries are 1-1 (the current one), then 1-2, which is locked.
            Press(chooser, Keys.Down);
            Press(chooser, Keys.Enter);
            // Enter on a locked level leaves RunTestMaze null, the sign that nothing was chosen.
            Assert.Null(Global.RunTestMaze);

            Press(chooser, Keys.Up);
            // Enter held since the frame before is no new press.
            InputState held = new InputState();
            held.CurrentKeyboardStates[0] = held.LastKeyboardStates[0] = new KeyboardState(Keys.Enter);
            chooser.HandleInput(held);
            Assert.Null(Global.RunTestMaze);
            Press(chooser, Keys.Enter);
            Assert.EndsWith("S1L1.b3d", Global.RunTestMaze);
        }

        [Fact]
        public void TheNextLevelFollowsInTheSeriesThenOpensTheNextSeries()
        {
            OnlyFirstLevelOpen();
            Array.Clear(Global.GameLevelExist);
            Global.GameLevelExist[0, 0] = Global.GameLevelExist[0, 1] = Global.GameLevelExist[1, 0] = true;

            // From 1-1, with 1-2 existing, the next level in the series is unlocked and becomes
            // current.
            SelectAndLoadingScreen.UnlockNextLevel();
            Assert.True(Global.GameLevelUnLock[0, 1]);
            Assert.Equal((1, 2), (Global.CurrentSeries, Global.CurrentLevel));

            // After the Clear, 1-3 does not exist, so the step moves on to level 1 of series 2.
            SelectAndLoadingScreen.UnlockNextLevel();
            Assert.True(Global.GameLevelUnLock[1, 0]);
            Assert.Equal((2, 1), (Global.CurrentSeries, Global.CurrentLevel));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AWonChosenLevelOpensTheNextAndOnlyAGameLevelKeepsTheScore(bool userLevel)
        {
            TestGame.Run(g =>
            {
                OnlyFirstLevelOpen();
                Global.CurrentLevel = 2;
                Global.playerName = "Tester";
                HighScore.HighScores = new List<HighScore>();
                Global.RunTestMaze = SelectAndLoadingScreen.LevelFile(1, 2);
                SelectAndLoadingScreen.isLevelChosen = true;
                Global.ModeUser = userLevel;
                // The same test runs against the user tables or the game tables, picked by
                // ModeUser.
                bool[,] exist = userLevel ? Global.UserLevelExist : Global.GameLevelExist;
                bool[,] unlock = userLevel ? Global.UserLevelUnLock : Global.GameLevelUnLock;
                Array.Clear(exist);
                // 1-2 and 1-3 exist, so winning 1-2 has a next level to open.
                exist[0, 1] = exist[0, 2] = true;
                GameplayScreen screen = new GameplayScreen();
                screen.ScreenManager = TestGame.Screens(g);
                screen.LoadAssets();
                TestGame.Screens(g).AddScreen(screen, null);
                screen.IsStartScreen = false;

                // With no goodies left, the next update must end the game as won.
                screen.resteGoodies = 0;
                GameTime frame = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1 / 30.0));
                screen.Update(frame, false, false);
                Assert.True(screen.IsGameOver);
                InputState input = new InputState();
                input.Gestures.Add(new GestureSample(GestureType.Tap, TimeSpan.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero, Vector2.Zero));
                screen.HandleInput(input);

                // ModeUser goes back to false before the lookup, so both cases look the scores up
                // as a game level; a user level must have stored none.
                Global.ModeUser = false;
                HighScore best = HighScore.SearchHighScore(1, 2);
                if (userLevel)
                {
                    Assert.Null(best);
                }
                else
                {
                    Assert.Equal("Tester", best.Name);
                    // The score is set when the level is won, before any drawing.
                    Assert.Equal(screen.Score, best.Score);
                    Assert.True(best.Score > 0);
                }
                Assert.True(unlock[0, 2]);
                Assert.Equal((1, 3), (Global.CurrentSeries, Global.CurrentLevel));
            });
        }

        [Fact]
        public void TheHighScoreScreenStepsThroughTheGamesLevelsSeriesAfterSeries()
        {
            OnlyFirstLevelOpen();
            Array.Clear(Global.GameLevelExist);
            Global.GameLevelExist[0, 0] = Global.GameLevelExist[0, 1] = Global.GameLevelExist[0, 2] = Global.GameLevelExist[1, 0] = true;
            HighScore.HighScores = new List<HighScore> { new HighScore(1, 2, TimeSpan.FromSeconds(50), 1200, "Tester") };
            HighScoreScreen screen = new HighScoreScreen(1, 1);

            Press(screen, Keys.Right);
            // One Right from 1-1 shows 1-2, whose only score is the one stored above.
            Assert.Equal(1200, screen.scores.Single().Score);
            // 1-3 is the last level of series 1.
            Press(screen, Keys.Right);
            Press(screen, Keys.Right);
            // 1-2, then 1-3, then 2-1: past the last existing level of series 1, Right goes on to
            // series 2, and Left returns to 1-3.
            Assert.Equal((2, 1), (screen.serie, screen.level));
            Press(screen, Keys.Left);
            Assert.Equal((1, 3), (screen.serie, screen.level));
        }
    }
}
