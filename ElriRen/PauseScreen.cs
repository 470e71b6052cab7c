/*
 * Builds the pause menu shown over a game in progress, with entries to resume, restart, or quit to
 * the main menu. Each handler works on the whole screen stack through ScreenManager. Each handler
 * exits screens, and the restart and quit handlers also add new ones.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using GameManagement;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace ElriRen
{
    class PauseScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseScreen()
            : base("Game Paused")
        {
            MenuEntry ReturnGameMenuEntry = new MenuEntry("Return");
            MenuEntry RestartGameMenuEntry = new MenuEntry("Restart");
            MenuEntry ExitGameMenuEntry = new MenuEntry("Quit Game");

            // Hook up menu event handlers.
            ReturnGameMenuEntry.Selected += ReturnGameMenuEntrySelected;
            RestartGameMenuEntry.Selected += RestartGameMenuEntrySelected;
            // Quit Game reuses the cancel path, so selecting it or cancelling both lead to the
            // main menu.
            ExitGameMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(ReturnGameMenuEntry);
            MenuEntries.Add(RestartGameMenuEntry);
            MenuEntries.Add(ExitGameMenuEntry);
        }

        void ReturnGameMenuEntrySelected(object sender, EventArgs e)
        {
            AudioManager.PauseResumeSounds(SoundState.Paused);
            AudioManager.RePlayMusic();

            BaseScreen[] screens = ScreenManager.GetScreens();
            // Every screen except the GameplayScreen exits, this pause menu included, which leaves
            // the game underneath.
            var retourScreens = screens.Where(screen => screen.GetType() != typeof(GameplayScreen));
            foreach (BaseScreen screen in retourScreens)
            {
                screen.ExitScreen();
            }

            // Relies on the gameplay screen being first in the stack; the as cast gives null for
            // any other screen type.
            GameplayScreen gScreen = ScreenManager.GetScreens()[0] as GameplayScreen;
            gScreen.IsGameActive = true;
        }

        void RestartGameMenuEntrySelected(object sender, EventArgs e)
        {
            AudioManager.PauseResumeSounds(SoundState.Playing);

            BaseScreen[] screens = ScreenManager.GetScreens();
            // Every screen exits, the old game included, before a fresh GameplayScreen is set up
            // and added.
            foreach (BaseScreen screen in screens)
            {
                screen.ExitScreen();
            }

            GameplayScreen gScreen = new GameplayScreen();
            // The new screen is given its manager before LoadAssets runs and before AddScreen.
            gScreen.ScreenManager = ScreenManager;
            gScreen.LoadAssets();
            ScreenManager.AddScreen(gScreen,null);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            foreach (BaseScreen screen in ScreenManager.GetScreens())
            {
                screen.ExitScreen();
            }

            // The background screen goes in before the main menu, matching its role behind the
            // menu screens.
            ScreenManager.AddScreen(new BackgroundScreen(), null);
            ScreenManager.AddScreen(new MainMenuScreen(), null);
        }

        #endregion
    }
}
