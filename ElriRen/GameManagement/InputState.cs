#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace GameManagement
{
    /// <summary>
    /// The keyboard, mouse and touch input of this frame and of the frame before, read
    /// once per frame by the ScreenManager and handed to the screen that has the focus.
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];

        public MouseState CurrentMouseState;
        public MouseState LastMouseState;

        /// <summary>
        /// The gestures the touch panel (or the mouse) produced this frame.
        /// </summary>
        public List<GestureSample> Gestures = new List<GestureSample>();

        Vector2 pressPosition;
        long pressTicks;

        /// <summary>
        /// Keeps this frame's states as the last ones and reads the new ones.
        /// </summary>
        public void Update()
        {
            // The desktop has one keyboard, which any player may use.
            KeyboardState keyboard = Keyboard.GetState();
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                CurrentKeyboardStates[i] = keyboard;
            }

            LastMouseState = CurrentMouseState;
            CurrentMouseState = Mouse.GetState();

            Gestures.Clear();
            while (TouchPanel.IsGestureAvailable)
            {
                Gestures.Add(TouchPanel.ReadGesture());
            }
            MouseGestures();
        }

        /// <summary>
        /// MonoGame's desktop build makes no gestures from the mouse: a click makes a tap, a drag
        /// a flick whose Delta is the drag's speed in pixels per second.
        /// </summary>
        void MouseGestures()
        {
            Vector2 position = new Vector2(CurrentMouseState.X, CurrentMouseState.Y);
            if (CurrentMouseState.LeftButton == ButtonState.Pressed && LastMouseState.LeftButton == ButtonState.Released)
            {
                pressPosition = position;
                pressTicks = DateTime.UtcNow.Ticks;
            }
            else if (IsNewMouseLeft() && Gestures.Count == 0)
            {
                Vector2 drag = position - pressPosition;
                if (drag.Length() < 20)
                {
                    if ((TouchPanel.EnabledGestures & GestureType.Tap) != 0)
                        Gestures.Add(new GestureSample(GestureType.Tap, TimeSpan.Zero, position, Vector2.Zero, Vector2.Zero, Vector2.Zero));
                }
                else if ((TouchPanel.EnabledGestures & GestureType.Flick) != 0)
                {
                    float seconds = Math.Max((float)TimeSpan.FromTicks(DateTime.UtcNow.Ticks - pressTicks).TotalSeconds, 0.001f);
                    Gestures.Add(new GestureSample(GestureType.Flick, TimeSpan.Zero, Vector2.Zero, Vector2.Zero, drag / seconds, Vector2.Zero));
                }
            }
        }

        /// <summary>
        /// True when the key went down this frame for the given player, or for any player when
        /// controllingPlayer is null; playerIndex tells which one pressed it.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key);
            }

            for (int i = 0; i < MaxInputs; i++)
            {
                if (IsNewKeyPress(key, (PlayerIndex)i, out playerIndex))
                    return true;
            }
            playerIndex = PlayerIndex.One;
            return false;
        }

        /// <summary>
        /// True when a left click ended this frame: the button was down and is now up, the moment
        /// a click becomes a tap.
        /// </summary>
        public bool IsNewMouseLeft()
        {
            return CurrentMouseState.LeftButton == ButtonState.Released &&
                   LastMouseState.LeftButton == ButtonState.Pressed;
        }

        /// <summary>
        /// Escape.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Enter or Space.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Escape.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex);
        }
    }
}
