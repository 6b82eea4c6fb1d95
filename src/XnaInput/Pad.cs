using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
namespace XnaInput
{
    public class Pad
    {
        // Builds a binding for one player's pad; Input.AssignControl calls it with that player.
        public delegate InputMethod Generator(PlayerIndex player);

        public PlayerIndex Player;
        public GamePadState State;
        public GamePadState PreviousState;
        public Pad(PlayerIndex player)
        {
            Player = player;
        }
        public void Update()
        {
            // Keeps the snapshot from the last call, so that the edge checks below compare two
            // consecutive frames; call Update once per frame before querying.
            PreviousState = State;
            State = GamePad.GetState(Player);
        }
        public bool IsConnected
        {
            get { return State.IsConnected; }
        }
        public bool IsButtonDown(Buttons button)
        {
            return State.IsButtonDown(button);
        }
        public bool JustPressed(Buttons button)
        {
            // True only in the first frame the button is down.
            return State.IsButtonDown(button) && PreviousState.IsButtonUp(button);
        }
        public bool JustPressedLeftThumbSticksX(int direction)
        {
            // True in the first frame the stick is past half way to the direction's side: +1 right, -1 left.
            return State.ThumbSticks.Left.X * direction > 0.5f && !(PreviousState.ThumbSticks.Left.X * direction > 0.5f);
        }
        public bool JustPressedLeftThumbSticksY(int direction)
        {
            // +1 up, -1 down.
            return State.ThumbSticks.Left.Y * direction > 0.5f && !(PreviousState.ThumbSticks.Left.Y * direction > 0.5f);
        }
        public bool JustPressedLeftDPadUp(ButtonState state)
        {
            return State.DPad.Up == state && PreviousState.DPad.Up != state;
        }
        public bool JustPressedLeftDPadDown(ButtonState state)
        {
            return State.DPad.Down == state && PreviousState.DPad.Down != state;
        }
        public bool JustPressedLeftDPadLeft(ButtonState state)
        {
            return State.DPad.Left == state && PreviousState.DPad.Left != state;
        }
        public bool JustPressedLeftDPadRight(ButtonState state)
        {
            return State.DPad.Right == state && PreviousState.DPad.Right != state;
        }
    }
}
