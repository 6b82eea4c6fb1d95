// Stand-in for the XNA 3.1 framework's Microsoft.Xna.Framework.Input: the pads are fed from standard input, one
// command a line, read between frames:
//   One Start        pad One holds the Buttons value Start during the next frame and lets go the frame after
//   wait 120         that many frames with nothing pressed
//   unplug Two       pad Two is disconnected (plug Two connects it again)
//   signin One Alice / signout One   a local profile signs in or out on that pad (see GamerServices.cs)
// Pad One is connected from the start, another pad from the first line that names it. An unknown line is reported on
// standard error and skipped. The end of input closes the window. Keyboard and Mouse are idle devices.
using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Input
{
    [Flags]
    public enum Buttons
    {
        DPadUp = 1, DPadDown = 2, DPadLeft = 4, DPadRight = 8, Start = 16, Back = 32,
        LeftStick = 64, RightStick = 128, LeftShoulder = 256, RightShoulder = 512, BigButton = 2048,
        A = 4096, B = 8192, X = 16384, Y = 32768,
        LeftThumbstickLeft = 2097152, RightTrigger = 4194304, LeftTrigger = 8388608,
        RightThumbstickUp = 16777216, RightThumbstickDown = 33554432, RightThumbstickRight = 67108864,
        RightThumbstickLeft = 134217728, LeftThumbstickUp = 268435456, LeftThumbstickDown = 536870912,
        LeftThumbstickRight = 1073741824
    }

    public enum ButtonState { Released, Pressed }

    public struct GamePadDPad
    {
        public ButtonState Up, Down, Left, Right;
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left;
    }

    public struct GamePadState
    {
        private readonly Buttons _buttons;
        public bool IsConnected { get; private set; }
        public GamePadDPad DPad { get; private set; }
        public GamePadThumbSticks ThumbSticks { get; private set; }

        internal GamePadState(bool connected, Buttons buttons) : this()
        {
            IsConnected = connected;
            _buttons = connected ? buttons : 0;
            GamePadDPad dpad = new GamePadDPad();
            dpad.Up = state(Buttons.DPadUp);
            dpad.Down = state(Buttons.DPadDown);
            dpad.Left = state(Buttons.DPadLeft);
            dpad.Right = state(Buttons.DPadRight);
            DPad = dpad;
            GamePadThumbSticks sticks = new GamePadThumbSticks();
            sticks.Left = new Vector2(axis(Buttons.LeftThumbstickRight, Buttons.LeftThumbstickLeft), axis(Buttons.LeftThumbstickUp, Buttons.LeftThumbstickDown));
            ThumbSticks = sticks;
        }

        private ButtonState state(Buttons button) { return IsButtonDown(button) ? ButtonState.Pressed : ButtonState.Released; }
        private float axis(Buttons high, Buttons low) { return (IsButtonDown(high) ? 1f : 0f) - (IsButtonDown(low) ? 1f : 0f); }

        public bool IsButtonDown(Buttons button) { return (_buttons & button) == button; }
        public bool IsButtonUp(Buttons button) { return !IsButtonDown(button); }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState(InputLines.Connected[(int)playerIndex], InputLines.Held[(int)playerIndex]);
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) { return true; }
    }

    public enum Keys { None }

    public struct KeyboardState
    {
        public bool IsKeyDown(Keys key) { return false; }
        public bool IsKeyUp(Keys key) { return true; }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState() { return new KeyboardState(); }
    }

    public struct MouseState
    {
        public int X { get { return 0; } }
        public int Y { get { return 0; } }
        public int ScrollWheelValue { get { return 0; } }
        public ButtonState LeftButton { get { return ButtonState.Released; } }
        public ButtonState MiddleButton { get { return ButtonState.Released; } }
        public ButtonState RightButton { get { return ButtonState.Released; } }
        public ButtonState XButton1 { get { return ButtonState.Released; } }
        public ButtonState XButton2 { get { return ButtonState.Released; } }
    }

    public static class Mouse
    {
        public static MouseState GetState() { return new MouseState(); }
    }

    // The device behind the pads: reads the input lines between frames.
    internal static class InputLines
    {
        internal static bool[] Connected = new bool[4];
        internal static Buttons[] Held = new Buttons[4];
        private static bool[] _named;
        private static TextReader _reader;
        private static int _idleFrames;

        internal static void Start(TextReader reader)
        {
            _reader = reader;
            _idleFrames = 0;
            Connected = new[] { true, false, false, false };
            _named = new[] { true, false, false, false };
            Held = new Buttons[4];
            Gamer.SignedInGamers.Clear();
        }

        // Prepares the next frame; false once the input has ended.
        internal static bool NextFrame()
        {
            bool released = false;
            for (int i = 0; i < 4; i++)
                if (Held[i] != 0) { Held[i] = 0; released = true; }
            if (released) return true;
            if (_idleFrames > 0) { _idleFrames--; return true; }
            string line;
            while ((line = _reader.ReadLine()) != null)
                if (apply(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))) return true;
            return false;
        }

        // Applies one line; true when it fills the next frame.
        private static bool apply(string[] words)
        {
            PlayerIndex pad;
            Buttons button;
            if (words.Length == 0) return false;
            if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out _idleFrames) && _idleFrames > 0)
            {
                _idleFrames--;
                return true;
            }
            if (words.Length == 2 && padName(words[0], out pad) && name(words[1], out button))
            {
                Held[(int)pad] = button;
                return true;
            }
            if (words.Length == 2 && (words[0] == "plug" || words[0] == "unplug") && padName(words[1], out pad))
                Connected[(int)pad] = words[0] == "plug";
            else if (words.Length == 3 && words[0] == "signin" && padName(words[1], out pad))
                SignedInGamer.SignIn(pad, words[2]);
            else if (words.Length == 2 && words[0] == "signout" && padName(words[1], out pad))
                SignedInGamer.SignOut(pad);
            else
                Console.Error.WriteLine("unknown input line: " + string.Join(" ", words));
            return false;
        }

        // Reads a pad's name; the first line that names a pad connects it.
        private static bool padName(string word, out PlayerIndex pad)
        {
            if (!name(word, out pad)) return false;
            if (!_named[(int)pad]) _named[(int)pad] = Connected[(int)pad] = true;
            return true;
        }

        // Reads a PlayerIndex or Buttons name (not a number).
        private static bool name<T>(string word, out T value) where T : struct
        {
            return Enum.TryParse(word, out value) && !char.IsDigit(word[0]) && Enum.IsDefined(typeof(T), value);
        }
    }
}
