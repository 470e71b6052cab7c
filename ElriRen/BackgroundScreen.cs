#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameManagement;
#endregion

namespace ElriRen
{
    /// <summary>
    /// The background screen sits behind all the other menu screens.
    /// It draws a background image that remains fixed in place regardless
    /// of whatever transitions the screens on top of it may be doing.
    /// </summary>
    class BackgroundScreen : BaseScreen
    {
        #region Fields

        Texture2D background;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public BackgroundScreen()
        {
            // The background appears at once when added but fades out over half a second when
            // exiting; Draw multiplies the image by TransitionAlpha to do the fade.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            background = Load<Texture2D>("Images\\titleScreen");
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the background screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passes false for coveredByOtherScreen so the menus stacked on top do not make this
            // screen start its off transition.
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // The image is always stretched to a fixed 1024x800 rectangle, whatever the size of
            // the viewport.
            spriteBatch.Draw(background, new Rectangle(0, 0, Global.viewportAll_W, Global.viewportAll_H),
                             Color.White * TransitionAlpha);

            spriteBatch.End();
        }


        #endregion
    }
}
