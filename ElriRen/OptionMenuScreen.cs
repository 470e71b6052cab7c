/*
 * Lets the player flip four on/off settings held in Global and edit Global.playerName. Each toggle
 * handler flips its flag and then calls SetMenuEntryText, which rewrites every label from Global,
 * so the labels always match the stored values. Typed characters arrive through the game window's
 * TextInput event, which is hooked in LoadContent and unhooked in OnCancel. Nothing is written to
 * disk until OnCancel calls Global.SaveOption, before the main menu is rebuilt.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameManagement;
#endregion

namespace ElriRen
{
    /// <summary>
    /// Toggles the options Global saves and takes the player name typed on the keyboard
    /// (letters and digits, Backspace deletes). Leaving saves the options and returns to the main
    /// menu.
    /// </summary>
    class OptionMenuScreen : MenuScreen
    {
        MenuEntry accelerometerMenuEntry;
        MenuEntry musicMenuEntry;
        MenuEntry tiltViewMenuEntry;
        MenuEntry unlockAllMenuEntry;
        MenuEntry nameMenuEntry;

        public OptionMenuScreen()
            : base("Options")
        {
            // Labels start empty; SetMenuEntryText fills them below from the current Global
            // values.
            accelerometerMenuEntry = new MenuEntry(string.Empty);
            musicMenuEntry = new MenuEntry(string.Empty);
            tiltViewMenuEntry = new MenuEntry(string.Empty);
            unlockAllMenuEntry = new MenuEntry(string.Empty);
            nameMenuEntry = new MenuEntry(string.Empty);

            SetMenuEntryText();

            accelerometerMenuEntry.Selected += AccelerometerMenuEntrySelected;
            musicMenuEntry.Selected += MusicMenuEntrySelected;
            tiltViewMenuEntry.Selected += TiltViewMenuEntrySelected;
            unlockAllMenuEntry.Selected += UnlockAllMenuEntrySelected;

            MenuEntries.Add(accelerometerMenuEntry);
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(tiltViewMenuEntry);
            MenuEntries.Add(unlockAllMenuEntry);
            // The name entry has no Selected handler: it only shows the name, which changes by
            // typing.
            MenuEntries.Add(nameMenuEntry);
            // Back runs OnCancel, so it saves the options the same way cancelling the menu does.
            AddEntry("Back", OnCancel);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // Stays hooked until OnCancel, so any typing while this menu is open edits the name.
            ScreenManager.Game.Window.TextInput += Window_TextInput;
        }

        void SetMenuEntryText()
        {
            accelerometerMenuEntry.Text = "Accelerometer : " + (Global.UseAccelerometer ? "On" : "Off");
            musicMenuEntry.Text = "Music : " + (Global.UseMusic ? "On" : "Off");
            tiltViewMenuEntry.Text = "Tilt view : " + (Global.UseTiltView ? "On" : "Off");
            unlockAllMenuEntry.Text = "Unlock all : " + (Global.UnlockAll ? "On" : "Off");
            nameMenuEntry.Text = "Name : " + Global.playerName;
        }

        void Window_TextInput(object sender, TextInputEventArgs e)
        {
            // Backspace drops the last character and does nothing on an empty name.
            if (e.Key == Keys.Back)
            {
                if (Global.playerName.Length > 0)
                {
                    Global.playerName = Global.playerName.Substring(0, Global.playerName.Length - 1);
                }
            }
            // Only characters the menu font can draw; a ';' would also break the option file.
            else if (char.IsLetterOrDigit(e.Character) && ScreenManager.Font.Characters.Contains(e.Character))
            {
                Global.playerName += e.Character;
            }
            // Runs for every event, accepted or not, so the Name label always shows the current
            // name.
            SetMenuEntryText();
        }

        void AccelerometerMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Global.UseAccelerometer = !Global.UseAccelerometer;
            SetMenuEntryText();
        }

        void MusicMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Global.UseMusic = !Global.UseMusic;
            if (!Global.UseMusic)
            {
                // Turning music off stops the track at once; turning it on starts nothing here.
                AudioManager.StopMusic();
            }
            SetMenuEntryText();
        }

        void TiltViewMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Global.UseTiltView = !Global.UseTiltView;
            SetMenuEntryText();
        }

        void UnlockAllMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Global.UnlockAll = !Global.UnlockAll;
            SetMenuEntryText();
        }

        /// <summary>
        /// Saves the options and returns to the main menu.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Unhooked first, so keystrokes stop editing the name once the menu is left.
            ScreenManager.Game.Window.TextInput -= Window_TextInput;
            // Saved before the screens change, so the new main menu starts with the stored
            // options.
            Global.SaveOption();

            foreach (BaseScreen screen in ScreenManager.GetScreens())
            {
                screen.ExitScreen();
            }
            ScreenManager.AddScreen(new BackgroundScreen(), null);
            ScreenManager.AddScreen(new MainMenuScreen(), null);
        }
    }
}
