/*
 * Polls the XNA mouse into a current and a previous snapshot, so callers can read position,
 * movement and button edges between two consecutive frames. Update must run once per frame before
 * any query, and every other member only reads the two snapshots. Click, Release, Down and Up
 * return InputMethod delegates that read the snapshots when invoked, not when created, so one
 * delegate can be built once and polled after every later Update.
 */
using Microsoft.Xna.Framework.Input;

namespace XnaInput {
    public class MouseHelper {
        public enum Button { Left, Right, Middle, XButton1, XButton2 }

        private MouseState _previousState;
        private MouseState _state;

        public MouseState PreviousState { get { return _previousState; } }
        public MouseState State { get { return _state; } }

        public void Update() {
            // Copying State into the previous snapshot must come before fetching the new state.
            // Swapped, both would hold the same value and Click and Release would never report an
            // edge. On the first call the previous snapshot is the default MouseState, with every
            // button Released, so a button already held at startup reads as a Click on that frame.
            _previousState = State;
            _state = Mouse.GetState();
        }

        public float X() { return State.X; }
        public float Y() { return State.Y; }
        public float ScrollWheelValue() { return State.ScrollWheelValue; }

        /// <summary>
        /// These deltas are previous minus current, so moving from X = 100 to X = 110 gives -10,
        /// the opposite sign of the motion.
        /// </summary>
        public float RelativeX() { return PreviousState.X - State.X; }
        public float RelativeY() { return PreviousState.Y - State.Y; }
        public float RelativeScrollWheelValue() { return PreviousState.ScrollWheelValue - State.ScrollWheelValue; }

        public InputMethod Click(Button button) {
            switch (button) {
                // Yields 1.0 only on the frame where the button went from Released to Pressed,
                // otherwise 0.0.
                case Button.Left: return delegate() { return PreviousState.LeftButton == ButtonState.Released && State.LeftButton == ButtonState.Pressed ? 1.0f : 0.0f;};
                case Button.Middle: return delegate() { return PreviousState.MiddleButton == ButtonState.Released && State.MiddleButton == ButtonState.Pressed ? 1.0f : 0.0f; };
                case Button.Right: return delegate() { return PreviousState.RightButton == ButtonState.Released && State.RightButton == ButtonState.Pressed ? 1.0f : 0.0f; };
                case Button.XButton1: return delegate() { return PreviousState.XButton1 == ButtonState.Released && State.XButton1 == ButtonState.Pressed ? 1.0f : 0.0f; };
                case Button.XButton2: return delegate() { return PreviousState.XButton2 == ButtonState.Released && State.XButton2 == ButtonState.Pressed ? 1.0f : 0.0f; };
            }
            // Any value outside the five enum members gets a delegate that always returns 0.0.
            return delegate() { return 0.0f; };
        }
        public InputMethod Release(Button button) {
            switch (button) {
                // Mirror of Click: 1.0 only on the frame where the button goes from Pressed to
                // Released.
                case Button.Left: return delegate() { return PreviousState.LeftButton == ButtonState.Pressed && State.LeftButton == ButtonState.Released ? 1.0f : 0.0f; };
                case Button.Middle: return delegate() { return PreviousState.MiddleButton == ButtonState.Pressed && State.MiddleButton == ButtonState.Released ? 1.0f : 0.0f; };
                case Button.Right: return delegate() { return PreviousState.RightButton == ButtonState.Pressed && State.RightButton == ButtonState.Released ? 1.0f : 0.0f; };
                case Button.XButton1: return delegate() { return PreviousState.XButton1 == ButtonState.Pressed && State.XButton1 == ButtonState.Released ? 1.0f : 0.0f; };
                case Button.XButton2: return delegate() { return PreviousState.XButton2 == ButtonState.Pressed && State.XButton2 == ButtonState.Released ? 1.0f : 0.0f; };
            }
            return delegate() { return 0.0f; };
        }
        public InputMethod Down(Button button) {
            switch (button) {
                // Down and Up check only the current snapshot, so they report a level rather than
                // an edge: 1.0 on every frame the button stays in that state.
                case Button.Left: return delegate() { return State.LeftButton == ButtonState.Pressed ? 1.0f : 0.0f; };
                case Button.Middle: return delegate() { return State.MiddleButton == ButtonState.Pressed ? 1.0f : 0.0f; };
                case Button.Right: return delegate() { return State.RightButton == ButtonState.Pressed ? 1.0f : 0.0f; };
                case Button.XButton1: return delegate() { return State.XButton1 == ButtonState.Pressed ? 1.0f : 0.0f; };
                case Button.XButton2: return delegate() { return State.XButton2 == ButtonState.Pressed ? 1.0f : 0.0f; };
            }
            return delegate() { return 0.0f; };
        }
        public InputMethod Up(Button button) {
            switch (button) {
                case Button.Left: return delegate() { return State.LeftButton == ButtonState.Released ? 1.0f : 0.0f; };
                case Button.Middle: return delegate() { return State.MiddleButton == ButtonState.Released ? 1.0f : 0.0f; };
                case Button.Right: return delegate() { return State.RightButton == ButtonState.Released ? 1.0f : 0.0f; };
                case Button.XButton1: return delegate() { return State.XButton1 == ButtonState.Released ? 1.0f : 0.0f; };
                case Button.XButton2: return delegate() { return State.XButton2 == ButtonState.Released ? 1.0f : 0.0f; };
            }
            return delegate() { return 0.0f; };
        }
    }
}
