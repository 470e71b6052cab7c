#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace GameManagement
{
    /// <summary>
    /// A screen with a title and a column of entries: Up and Down move the choice, Enter or Space
    /// or a tap on an entry chooses, Escape cancels.
    /// </summary>
    class MenuScreen : BaseScreen
    {
        #region Fields

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        string menuTitle;

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        #endregion

        #region Initialization

        public MenuScreen(string title)
        {
            menuTitle = title;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            EnabledGestures = GestureType.Tap;
        }

        /// <summary>
        /// Adds an entry that raises the handler when chosen.
        /// </summary>
        protected void AddEntry(string text, EventHandler<PlayerIndexEventArgs> selected)
        {
            MenuEntry entry = new MenuEntry(text);
            entry.Selected += selected;
            menuEntries.Add(entry);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }

            // A tap chooses the entry under it.
            foreach (GestureSample gesture in input.Gestures)
            {
                if (gesture.GestureType != GestureType.Tap)
                    continue;

                for (int i = 0; i < menuEntries.Count; i++)
                {
                    if (EntryArea(menuEntries[i]).Contains((int)gesture.Position.X, (int)gesture.Position.Y))
                    {
                        selectedEntry = i;
                        OnSelectEntry(i, ControllingPlayer ?? PlayerIndex.One);
                    }
                }
            }
        }

        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }

        /// <summary>
        /// Escape: leaves the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// OnCancel in the shape of a Selected handler, for an entry that cancels.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        Rectangle EntryArea(MenuEntry entry)
        {
            return new Rectangle((int)entry.Position.X, (int)entry.Position.Y,
                                 (int)ScreenManager.Font.MeasureString(entry.Text).X, entry.GetHeight(this));
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the title and the entries centred across the viewport, faded by TransitionAlpha,
        /// the chosen entry in yellow.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // The entries keep the place they are drawn at for the taps of the next frames.
            float y = 250;
            foreach (MenuEntry entry in menuEntries)
            {
                entry.Position = ScreenCenterXY(font, entry.Text, null, y);
                y += entry.GetHeight(this) + 20;
            }

            spriteBatch.Begin();

            spriteBatch.DrawString(font, menuTitle, ScreenCenterXY(font, menuTitle, null, 100),
                                   Color.LightGray * TransitionAlpha);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                Color color = i == selectedEntry ? Color.Yellow : Color.White;
                spriteBatch.DrawString(font, menuEntries[i].Text, menuEntries[i].Position, color * TransitionAlpha);
            }

            spriteBatch.End();
        }

        #endregion
    }
}
