#region Using Statements
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameManagement;
#endregion

namespace ElriRen
{
    /// <summary>
    /// Plays at once the maze given on the command line; otherwise lists the levels of the game
    /// (or of the user) with their titles, the current one first, and loads the one chosen.
    /// </summary>
    class SelectAndLoadingScreen : MenuScreen
    {
        /// <summary>
        /// Set once a level is chosen here: RunTestMaze then holds that level, not a maze from the
        /// command line, and the next chooser shows the list again.
        /// </summary>
        internal static bool isLevelChosen;
        bool isLoading;
        bool isLoadingDrawn;

        public SelectAndLoadingScreen()
            : base("Select a level")
        {
            // Leaves at once, so that it is not updated again once the game is loaded.
            TransitionOffTime = TimeSpan.Zero;
            isLoading = !String.IsNullOrEmpty(Global.RunTestMaze) && !isLevelChosen;
            // A maze from the command line skips the list, but the high score screen steps
            // through the game's levels that it finds.
            if (isLoading)
            {
                FindLevels();
            }
        }

        /// <summary>
        /// The file of a level (series and level from 1) of the current mode.
        /// </summary>
        public static string LevelFile(int series, int level)
        {
            string folder = Global.ModeUser ? Path.Combine(Directory.GetCurrentDirectory(), "UserLevels")
                                            : Path.Combine(AppContext.BaseDirectory, "Levels");
            return Path.Combine(folder, string.Format("S{0}L{1}.b3d", series, level));
        }

        public static bool IsUnlocked(int series, int level)
        {
            bool[,] unlock = Global.ModeUser ? Global.UserLevelUnLock : Global.GameLevelUnLock;
            return Global.UnlockAll || unlock[series - 1, level - 1];
        }

        /// <summary>
        /// After a won level: opens the next level of the current mode's table, the next series'
        /// first after a series' last one, and makes it the current one.
        /// </summary>
        public static void UnlockNextLevel()
        {
            bool[,] exist = Global.ModeUser ? Global.UserLevelExist : Global.GameLevelExist;
            bool[,] unlock = Global.ModeUser ? Global.UserLevelUnLock : Global.GameLevelUnLock;
            // 0-based: l is the index of the level after the current one.
            int s = Global.CurrentSeries - 1;
            int l = Global.CurrentLevel;
            if (l >= Global.MaxLevelPerSeries || !exist[s, l])
            {
                s++;
                l = 0;
            }
            if (s < Global.MaxSeries && exist[s, l])
            {
                unlock[s, l] = true;
                Global.CurrentSeries = s + 1;
                Global.CurrentLevel = l + 1;
            }
        }

        /// <summary>
        /// Fills the current mode's tables of existing levels and titles from the level files.
        /// </summary>
        static void FindLevels()
        {
            bool[,] exist = Global.ModeUser ? Global.UserLevelExist : Global.GameLevelExist;
            string[,] title = Global.ModeUser ? Global.UserLevelTitle : Global.GameLevelTitle;
            for (int s = 0; s < Global.MaxSeries; s++)
            {
                for (int l = 0; l < Global.MaxLevelPerSeries; l++)
                {
                    string file = LevelFile(s + 1, l + 1);
                    exist[s, l] = File.Exists(file);
                    if (exist[s, l])
                    {
                        title[s, l] = ReadXmlMaze.Read(file).Title;
                    }
                }
            }
        }

        void AddLevelEntries()
        {
            FindLevels();
            AddLevelEntry(Global.CurrentSeries, Global.CurrentLevel);
            for (int s = 1; s <= Global.MaxSeries; s++)
            {
                for (int l = 1; l <= Global.MaxLevelPerSeries; l++)
                {
                    if (s != Global.CurrentSeries || l != Global.CurrentLevel)
                    {
                        AddLevelEntry(s, l);
                    }
                }
            }
            AddEntry(Global.ModeUser ? "Game levels" : "User levels", ModeEntrySelected);
        }

        void AddLevelEntry(int series, int level)
        {
            bool[,] exist = Global.ModeUser ? Global.UserLevelExist : Global.GameLevelExist;
            string[,] title = Global.ModeUser ? Global.UserLevelTitle : Global.GameLevelTitle;
            if (exist[series - 1, level - 1])
            {
                string text = string.Format("{0}-{1} {2}", series, level, title[series - 1, level - 1]);
                if (!IsUnlocked(series, level))
                {
                    text += " (locked)";
                }
                AddEntry(text, (sender, e) => LevelEntrySelected(series, level));
            }
        }

        void LevelEntrySelected(int series, int level)
        {
            if (IsUnlocked(series, level))
            {
                Global.CurrentSeries = series;
                Global.CurrentLevel = level;
                Global.RunTestMaze = LevelFile(series, level);
                isLevelChosen = true;
                isLoading = true;
            }
        }

        void ModeEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Global.ModeUser = !Global.ModeUser;
            ExitScreen();
            ScreenManager.AddScreen(new SelectAndLoadingScreen(), ControllingPlayer);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The options are loaded after the first screens, so the list is made on the first
            // update.
            if (!isLoading && MenuEntries.Count == 0)
            {
                AddLevelEntries();
            }
            // The game is loaded once "Loading..." has been drawn; the same way as PauseScreen's
            // Restart.
            if (isLoadingDrawn)
            {
                foreach (BaseScreen screen in ScreenManager.GetScreens())
                {
                    screen.ExitScreen();
                }

                GameplayScreen gScreen = new GameplayScreen();
                gScreen.ScreenManager = ScreenManager;
                gScreen.LoadAssets();
                ScreenManager.AddScreen(gScreen, null);
            }
        }

        public override void HandleInput(InputState input)
        {
            if (!isLoading)
            {
                base.HandleInput(input);
            }
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
            ScreenManager.AddScreen(new BackgroundScreen(), null);
            ScreenManager.AddScreen(new MainMenuScreen(), null);
        }

        public override void Draw(GameTime gameTime)
        {
            // It is the first screen: no background screen lies under it.
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            if (isLoading)
            {
                SpriteFont font = ScreenManager.Font;
                ScreenManager.SpriteBatch.Begin();
                ScreenManager.SpriteBatch.DrawString(font, "Loading...", ScreenCenterXY(font, "Loading...", null, 350), Color.White);
                ScreenManager.SpriteBatch.End();
                isLoadingDrawn = true;
            }
            else
            {
                base.Draw(gameTime);
            }
        }
    }
}
