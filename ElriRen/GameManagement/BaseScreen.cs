#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace GameManagement
{
    /// <summary>
    /// Where a screen is in its life: coming on, shown, going off, or fully covered.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// One layer of the game (a menu, the gameplay, a background) kept on the ScreenManager's
    /// stack. It fades on when added and off when it exits or is covered.
    /// </summary>
    public abstract class BaseScreen
    {
        #region Properties

        public TimeSpan TransitionOnTime { get; protected set; } = TimeSpan.Zero;
        public TimeSpan TransitionOffTime { get; protected set; } = TimeSpan.Zero;

        /// <summary>
        /// 0 when the screen is fully on, 1 when it is fully off.
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1;

        public float TransitionAlpha
        {
            get { return 1f - TransitionPosition; }
        }

        public ScreenState ScreenState { get; protected set; } = ScreenState.TransitionOn;

        /// <summary>
        /// Set by ExitScreen: the screen is going off and will then be removed.
        /// </summary>
        public bool IsExiting { get; protected set; }

        public ScreenManager ScreenManager { get; set; }

        /// <summary>
        /// The player whose input this screen reads, or null for any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        /// <summary>
        /// The gestures the touch panel reports while this screen is on top.
        /// </summary>
        public GestureType EnabledGestures { get; protected set; } = GestureType.None;

        #endregion

        #region Content, Update and Draw

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        /// <summary>
        /// Moves the transition: off while exiting or covered, on otherwise. An exiting screen
        /// leaves the manager once it is fully off.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;
                if (MoveTransition(gameTime, TransitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = MoveTransition(gameTime, TransitionOffTime, 1) ? ScreenState.Hidden : ScreenState.TransitionOff;
            }
            else
            {
                ScreenState = MoveTransition(gameTime, TransitionOnTime, -1) ? ScreenState.Active : ScreenState.TransitionOn;
            }
        }

        /// <summary>
        /// Steps TransitionPosition towards 1 (direction 1) or 0 (direction -1) by the share of
        /// time that passed; true once it has arrived.
        /// </summary>
        bool MoveTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float step = 1;
            if (time > TimeSpan.Zero)
                step = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            TransitionPosition = MathHelper.Clamp(TransitionPosition + step * direction, 0, 1);
            return TransitionPosition == (direction > 0 ? 1 : 0);
        }

        /// <summary>
        /// Called only on the screen that has the focus.
        /// </summary>
        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Starts the off transition; the screen is removed when it ends, or at once when there is
        /// no off transition (a screen whose Update stops calling the base one still goes).
        /// </summary>
        public void ExitScreen()
        {
            IsExiting = true;
            if (TransitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
        }

        #endregion

        #region Helpers

        public T Load<T>(string assetName)
        {
            return ScreenManager.Game.Content.Load<T>(assetName);
        }

        /// <summary>
        /// The position that centres the text across the viewport (the current one when null) at
        /// height y.
        /// </summary>
        public Vector2 ScreenCenterXY(SpriteFont font, string text, Viewport? viewport, float y)
        {
            Viewport v = viewport ?? ScreenManager.GraphicsDevice.Viewport;
            return new Vector2((v.Width - font.MeasureString(text).X) / 2, y);
        }

        /// <summary>
        /// Draws the text in the middle of the current viewport over a tinted background box,
        /// with the ScreenManager's SpriteBatch the caller has begun.
        /// </summary>
        public void DrawStringScreenCenter(SpriteFont font, string text, Texture2D background, Color backColor, Color textColor)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport v = ScreenManager.GraphicsDevice.Viewport;
            Vector2 size = font.MeasureString(text);
            Vector2 position = (new Vector2(v.Width, v.Height) - size) / 2;

            Rectangle box = new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);
            box.Inflate(20, 20);
            spriteBatch.Draw(background, box, backColor);
            spriteBatch.DrawString(font, text, position, textColor);
        }

        /// <summary>
        /// Draws the message in a box in the middle of the current viewport with an OK area below
        /// it, with the SpriteBatch the caller has begun. Returns the OK area in screen
        /// coordinates, for hit tests of taps.
        /// </summary>
        public Rectangle DrawPopup(SpriteFont font, string message, Texture2D background, Color backColor, Color textColor)
        {
            const string ok = "OK";
            const int margin = 20;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport v = ScreenManager.GraphicsDevice.Viewport;
            Vector2 messageSize = font.MeasureString(message);
            Vector2 okSize = font.MeasureString(ok);

            // The box holds the message, then the OK area under it.
            int width = (int)Math.Max(messageSize.X, okSize.X) + 2 * margin;
            int height = (int)(messageSize.Y + okSize.Y) + 4 * margin;
            Rectangle box = new Rectangle((v.Width - width) / 2, (v.Height - height) / 2, width, height);
            Vector2 messagePosition = new Vector2(box.X + margin, box.Y + margin);
            Vector2 okPosition = new Vector2(box.X + (width - okSize.X) / 2, messagePosition.Y + messageSize.Y + 2 * margin);

            Rectangle okArea = new Rectangle((int)okPosition.X, (int)okPosition.Y, (int)okSize.X, (int)okSize.Y);
            okArea.Inflate(margin, margin / 2);

            spriteBatch.Draw(background, box, backColor);
            spriteBatch.DrawString(font, message, messagePosition, textColor);
            spriteBatch.Draw(background, okArea, backColor);
            spriteBatch.DrawString(font, ok, okPosition, textColor);

            okArea.Offset(v.X, v.Y);
            return okArea;
        }

        #endregion
    }
}
