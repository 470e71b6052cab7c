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
    /// Keeps the stack of screens: updates them from the top, gives the input to the top screen
    /// that is on, draws them from the bottom and drops those that have exited.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields

        // Bottom first: the last screen is drawn on top.
        List<BaseScreen> screens = new List<BaseScreen>();
        InputState input = new InputState();
        bool isContentLoaded;

        /// <summary>
        /// Shared by all screens.
        /// </summary>
        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>
        /// The menu font.
        /// </summary>
        public SpriteFont Font { get; private set; }

        #endregion

        #region Initialization

        public ScreenManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Loads the shared content, then that of the screens added before the device existed.
        /// </summary>
        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Game.Content.Load<SpriteFont>("Fonts/MenuFont");
            isContentLoaded = true;

            foreach (BaseScreen screen in screens.ToArray())
            {
                screen.LoadContent();
            }
        }

        protected override void UnloadContent()
        {
            foreach (BaseScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            // The gestures are those of the top screen that is not leaving.
            for (int i = screens.Count - 1; i >= 0; i--)
            {
                if (!screens[i].IsExiting)
                {
                    TouchPanel.EnabledGestures = screens[i].EnabledGestures;
                    break;
                }
            }
            input.Update();

            // A copy, as screens add and remove screens while they update.
            List<BaseScreen> screensToUpdate = new List<BaseScreen>(screens);
            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            for (int i = screensToUpdate.Count - 1; i >= 0; i--)
            {
                BaseScreen screen = screensToUpdate[i];
                // Skips a screen that one above has just removed.
                if (!screens.Contains(screen))
                    continue;

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // A screen that is on covers those below it; the topmost one takes the input.
                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }
                    coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (BaseScreen screen in screens.ToArray())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw(gameTime);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Puts the screen on top. Its content loads now, or with the manager's own content when
        /// the device does not exist yet.
        /// </summary>
        public void AddScreen(BaseScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;

            if (isContentLoaded)
                screen.LoadContent();

            screens.Add(screen);
        }

        /// <summary>
        /// Takes the screen off the stack at once, without an off transition (ExitScreen fades it
        /// first).
        /// </summary>
        public void RemoveScreen(BaseScreen screen)
        {
            if (screens.Remove(screen) && isContentLoaded)
                screen.UnloadContent();
        }

        /// <summary>
        /// A copy of the stack, bottom screen first.
        /// </summary>
        public BaseScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        #endregion
    }
}
