// Stand-in for the XNA Framework 3.1 input devices. The keyboard is the game window's keyboard;
// controller one is driven by the same keys (Enter=Start, Escape=Back, A/B/X/Y, arrows=left stick,
// Q/E=left/right trigger). Controllers two to four are not connected. There is no motor.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>Key codes, the same numbers as the window's key codes.</summary>
    public enum Keys
    {
        None = 0,
        Back = 8,
        Enter = 13,
        Escape = 27,
        Space = 32,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        A = 65,
        B = 66,
        E = 69,
        Q = 81,
        S = 83,
        T = 84,
        W = 87,
        X = 88,
        Y = 89,
        Z = 90,
    }

    public enum ButtonState
    {
        Released,
        Pressed,
    }

    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768,
    }

    public struct KeyboardState
    {
        readonly HashSet<Keys> keys;

        internal KeyboardState(HashSet<Keys> keys)
        {
            this.keys = keys;
        }

        public bool IsKeyDown(Keys key) { return keys != null && keys.Contains(key); }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
    }

    public static class Keyboard
    {
        static readonly HashSet<Keys> held = new HashSet<Keys>();

        public static KeyboardState GetState()
        {
            lock (held)
                return new KeyboardState(new HashSet<Keys>(held));
        }

        /// <summary>
        /// Stand-in entry: the window's key events report each key pressed or released here
        /// (tests use the same entry).
        /// </summary>
        public static void SetKey(Keys key, bool down)
        {
            lock (held)
            {
                if (down) held.Add(key);
                else held.Remove(key);
            }
        }
    }

    public struct GamePadButtons
    {
        internal Buttons pressed;

        public ButtonState Start { get { return (pressed & Buttons.Start) != 0 ? ButtonState.Pressed : ButtonState.Released; } }
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get; internal set; }
    }

    public struct GamePadTriggers
    {
        public float Left { get; internal set; }
        public float Right { get; internal set; }
    }

    public struct GamePadState
    {
        public bool IsConnected { get; internal set; }
        public GamePadButtons Buttons { get; internal set; }
        public GamePadThumbSticks ThumbSticks { get; internal set; }
        public GamePadTriggers Triggers { get; internal set; }

        public bool IsButtonDown(Buttons button) { return (Buttons.pressed & button) == button; }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            if (playerIndex != PlayerIndex.One)
                return new GamePadState();

            KeyboardState keys = Keyboard.GetState();
            Buttons pressed = 0;
            if (keys.IsKeyDown(Keys.Enter)) pressed |= Buttons.Start;
            if (keys.IsKeyDown(Keys.Escape)) pressed |= Buttons.Back;
            if (keys.IsKeyDown(Keys.A)) pressed |= Buttons.A;
            if (keys.IsKeyDown(Keys.B)) pressed |= Buttons.B;
            if (keys.IsKeyDown(Keys.X)) pressed |= Buttons.X;
            if (keys.IsKeyDown(Keys.Y)) pressed |= Buttons.Y;

            // The arrows push the left stick fully (up is positive Y). They do not press the
            // D-pad as well: the menus read both and would then step twice per press.
            Vector2 stick = new Vector2(
                (keys.IsKeyDown(Keys.Right) ? 1 : 0) - (keys.IsKeyDown(Keys.Left) ? 1 : 0),
                (keys.IsKeyDown(Keys.Up) ? 1 : 0) - (keys.IsKeyDown(Keys.Down) ? 1 : 0));

            return new GamePadState
            {
                IsConnected = true,
                Buttons = new GamePadButtons { pressed = pressed },
                ThumbSticks = new GamePadThumbSticks { Left = stick },
                Triggers = new GamePadTriggers { Left = keys.IsKeyDown(Keys.Q) ? 1 : 0, Right = keys.IsKeyDown(Keys.E) ? 1 : 0 },
            };
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return false;
        }
    }
}
