#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace GameManagement
{
    /// <summary>
    /// One line of a MenuScreen; Selected is raised when the player chooses it.
    /// </summary>
    class MenuEntry
    {
        public string Text { get; set; }

        /// <summary>
        /// Top-left corner of the text on the screen, set by the MenuScreen when it lays out its
        /// entries.
        /// </summary>
        public Vector2 Position { get; set; }

        public event EventHandler<PlayerIndexEventArgs> Selected;

        public MenuEntry(string text)
        {
            Text = text;
        }

        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        /// <summary>
        /// Height of the entry in the screen's menu font.
        /// </summary>
        public int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.Font.LineSpacing;
        }
    }
}
