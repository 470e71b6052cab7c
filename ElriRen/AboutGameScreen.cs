/*
 * Shows a fixed help text and waits for a single key press or tap to close it. HandleInput either
 * exits only this screen, or, when returnMainMenu is set, exits every screen and adds a new
 * background and main menu. Draw switches the device viewport to Global.aboutViewport for its text
 * and puts the previous viewport back afterwards, so later drawing is not clipped to the about
 * area.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using GameManagement;
#endregion

namespace ElriRen
{
    /// <summary>
    /// The game's name and controls, drawn inside Global.aboutViewport. Escape, Enter or a tap
    /// leaves, back to the main menu when returnMainMenu is true.
    /// </summary>
    class AboutGameScreen : BaseScreen
    {
        /// <summary>
        /// False means only this screen exits; true means every screen exits and the main menu is
        /// rebuilt.
        /// </summary>
        bool returnMainMenu;

        /// <summary>
        /// One entry per drawn row; the empty strings leave a blank row after the title and between
        /// the keyboard and touch groups.
        /// </summary>
        static readonly string[] lines =
        {
            "ElriRen",
            "",
            "Arrows : turn",
            "Space : reverse",
            "PageUp / PageDown : zoom",
            "X : explosion",
            "Escape : pause",
            "",
            "Flick : turn",
            "Tap : reverse",
            "Pinch : zoom",
        };

        public AboutGameScreen(bool returnMainMenu)
        {
            this.returnMainMenu = returnMainMenu;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            // Taps are the only gesture asked for, and the only one HandleInput checks.
            EnabledGestures = GestureType.Tap;
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            // Only the first queued gesture is looked at, and a key counts only on the frame it is
            // newly pressed.
            if (input.IsNewKeyPress(Keys.Escape, ControllingPlayer, out playerIndex) ||
                input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex) ||
                (input.Gestures.Count > 0 && input.Gestures[0].GestureType == GestureType.Tap))
            {
                if (!returnMainMenu)
                {
                    ExitScreen();
                    return;
                }
                // This screen exits along with all the others before the background and menu are
                // added, so nothing else stays under the menu.
                foreach (BaseScreen screen in ScreenManager.GetScreens())
                {
                    screen.ExitScreen();
                }
                ScreenManager.AddScreen(new BackgroundScreen(), null);
                ScreenManager.AddScreen(new MainMenuScreen(), null);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            // Scaling by TransitionAlpha fades the text in and out over the 0.5 second
            // transitions.
            Color color = Color.White * TransitionAlpha;
            // Kept so the viewport can be restored once the text is drawn.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            ScreenManager.GraphicsDevice.Viewport = Global.aboutViewport;
            spriteBatch.Begin();
            for (int i = 0; i < lines.Length; i++)
            {
                // Rows go one font line apart, starting 20 pixels down in the about viewport: with
                // a LineSpacing of 30, row 3 sits at y 110.
                spriteBatch.DrawString(font, lines[i], ScreenCenterXY(font, lines[i], Global.aboutViewport, 20 + i * font.LineSpacing), color);
            }
            spriteBatch.End();
            ScreenManager.GraphicsDevice.Viewport = viewport;
        }
    }
}
