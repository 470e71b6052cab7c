// Stand-in for Microsoft.Xna.Framework.Input Mouse and Keyboard (XNA 4.0) on Windows Forms: the real pointer in screen coordinates, its buttons and wheel, and the keys held in the program's windows.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released,
        Pressed
    }

    /// <summary>
    /// Values are the Windows virtual-key codes.
    /// </summary>
    public enum Keys
    {
        Enter = 13,
        Delete = 46,
        G = 71,
        M = 77,
        N = 78,
        LeftControl = 162
    }

    public struct MouseState
    {
        public MouseState(int x, int y, int scrollWheel, ButtonState leftButton, ButtonState rightButton) : this()
        {
            X = x;
            Y = y;
            ScrollWheelValue = scrollWheel;
            LeftButton = leftButton;
            RightButton = rightButton;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
        public int ScrollWheelValue { get; private set; }
        public ButtonState LeftButton { get; private set; }
        public ButtonState RightButton { get; private set; }
    }

    public struct KeyboardState
    {
        Keys[] pressed;

        public KeyboardState(Keys[] keys)
        {
            pressed = keys;
        }

        public bool IsKeyDown(Keys key)
        {
            return pressed != null && Array.IndexOf(pressed, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }

    public static class Mouse
    {
        public static MouseState GetState()
        {
            InputFilter.Install();
            MouseButtons buttons = Control.MouseButtons;
            return new MouseState(Control.MousePosition.X, Control.MousePosition.Y, InputFilter.Wheel,
                State(buttons, MouseButtons.Left), State(buttons, MouseButtons.Right));
        }

        static ButtonState State(MouseButtons buttons, MouseButtons button)
        {
            return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }

        /// <summary>
        /// Moves the pointer to (x, y) on the screen.
        /// </summary>
        public static void SetPosition(int x, int y)
        {
            Cursor.Position = new System.Drawing.Point(x, y);
        }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            InputFilter.Install();
            return new KeyboardState(new List<Keys>(InputFilter.Held).ToArray());
        }
    }

    /// <summary>
    /// Watches the messages of the program's windows for keys going down and up and for wheel turns.
    /// </summary>
    class InputFilter : IMessageFilter
    {
        const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101, WM_SYSKEYDOWN = 0x104, WM_SYSKEYUP = 0x105, WM_MOUSEWHEEL = 0x20A;

        static InputFilter installed;
        public static HashSet<Keys> Held = new HashSet<Keys>();
        public static int Wheel;

        public static void Install()
        {
            if (installed == null)
            {
                installed = new InputFilter();
                Application.AddMessageFilter(installed);
            }
        }

        public bool PreFilterMessage(ref Message m)
        {
            // Windows reports Shift, Control and Alt without their side: they count as the left one.
            int key = (int)m.WParam.ToInt64();
            if (key >= 16 && key <= 18)
            {
                key = 160 + (key - 16) * 2;
            }
            if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
            {
                Held.Add((Keys)key);
            }
            else if (m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP)
            {
                Held.Remove((Keys)key);
            }
            else if (m.Msg == WM_MOUSEWHEEL)
            {
                Wheel += (short)(m.WParam.ToInt64() >> 16);
            }
            return false;
        }
    }
}
