/*
 * Detects key edges by comparing this frame's keyboard snapshot with the previous one, so Update
 * must run once per frame before JustPressed or JustReleased are asked.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
namespace XnaInput
{
    public class KeyboardHelper
    {
        public KeyboardState State;
        public KeyboardState PreviousState;
        public void Update()
        {
            PreviousState = State;
            State = Keyboard.GetState();
        }
        public bool JustPressed(Keys key)
        {
            return State.IsKeyDown(key) && PreviousState.IsKeyUp(key);
        }
        public bool JustReleased(Keys key)
        {
            return State.IsKeyUp(key) && PreviousState.IsKeyDown(key);
        }
        
    }
}
