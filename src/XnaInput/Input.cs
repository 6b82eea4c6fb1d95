/*
 * Keeps per-frame state for four gamepads, the mouse and the keyboard, and lets each player have
 * named controls. It registers itself as a game component, so the game calls Update every frame to
 * refresh those helpers. Each named control is a delegate returning a float, and ControlState runs
 * it when asked, so the value reflects the helpers' state at that moment. Overloads that take no
 * player assign the same control to all four players. Assigning a name that already exists
 * replaces the previous control.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XnaInput
{
    public class Input : GameComponent
    {
        /// <summary>
        /// The constructor creates an inner table for each of the four players, so lookup by player
        /// always succeeds. A name lookup throws KeyNotFoundException if that name was never
        /// assigned.
        /// </summary>
        private Dictionary<PlayerIndex, Dictionary<String, InputMethod>> PlayerControls;
        public Dictionary<PlayerIndex, Pad> GamePads;
        public MouseHelper Mouse;
        public KeyboardHelper Keyboard;

        public void AssignControl(PlayerIndex player, String name, InputMethod method)
        {
            PlayerControls[player][name] = method;
        }

        /// <summary>
        /// The generator is called once, here, with the same player, and the returned method is
        /// what gets stored.
        /// </summary>
        public void AssignControl(PlayerIndex player, String name, Pad.Generator gen)
        {
            PlayerControls[player][name] = gen(player);
        }

        /// <summary>
        /// Lets one player's control read a different player's pad, because the generator receives
        /// padPlayer rather than player.
        /// </summary>
        public void AssignControl(PlayerIndex player, String name, PlayerIndex padPlayer, Pad.Generator gen)
        {
            PlayerControls[player][name] = gen(padPlayer);
        }

        /// <summary>
        /// The delegate captures the player and button and reads GamePads only when evaluated. It
        /// returns 1 while the button is held and 0 when the button is not held or the pad is
        /// disconnected.
        /// </summary>
        public void AssignControl(PlayerIndex player, String name, Buttons button)
        {
            PlayerControls[player][name] = delegate
            {
                return (this.GamePads[player].IsConnected && this.GamePads[player].IsButtonDown(button)) ? 1 : 0;
            };
        }

        /// <summary>
        /// Builds an axis from two buttons: high gives +1, low gives -1, both held give 0, and a
        /// disconnected pad gives 0.
        /// </summary>
        public void AssignControl(PlayerIndex player, String name, Buttons high, Buttons low)
        {
            PlayerControls[player][name] = delegate
            {
                float o = 0.0f;
                if (this.GamePads[player].IsConnected)
                {
                    if (this.GamePads[player].IsButtonDown(high)) o += 1f;
                    if (this.GamePads[player].IsButtonDown(low)) o -= 1f;
                }
                return o;
            };
        }

        /// <summary>
        /// Reads the shared keyboard, so every player assigned this key sees the same value.
        /// </summary>
        public void AssignControl(PlayerIndex player, String name, Keys key)
        {
            PlayerControls[player][name] = delegate 
            { 
                return this.Keyboard.State.IsKeyDown(key)? 1:0; 
            };
        }

        /// <summary>
        /// Works like the two-button axis, but on keys: high alone gives 1.0, low alone gives -1.0,
        /// and both or neither give 0.
        /// </summary>
        public void AssignControl(PlayerIndex player, String name, Keys high, Keys low)
        {
            PlayerControls[player][name] = delegate
            {
                float o = 0.0f;
                if (this.Keyboard.State.IsKeyDown(high)) o += 1.0f;
                if (this.Keyboard.State.IsKeyDown(low)) o -= 1.0f;
                return o;
            };
        }

        /// <summary>
        /// All four players share the one method instance.
        /// </summary>
        public void AssignControl(String name, InputMethod method)
        {
            AssignControl(PlayerIndex.One, name, method);
            AssignControl(PlayerIndex.Two, name, method);
            AssignControl(PlayerIndex.Three, name, method);
            AssignControl(PlayerIndex.Four, name, method);
        }

        /// <summary>
        /// The generator runs four times, once per player, so each player gets a method bound to
        /// their own pad.
        /// </summary>
        public void AssignControl(String name, Pad.Generator gen)
        {
            AssignControl(PlayerIndex.One, name, gen);
            AssignControl(PlayerIndex.Two, name, gen);
            AssignControl(PlayerIndex.Three, name, gen);
            AssignControl(PlayerIndex.Four, name, gen);
        }

        /// <summary>
        /// All four players get controls built for the single padPlayer pad.
        /// </summary>
        public void AssignControl(String name, PlayerIndex padPlayer, Pad.Generator gen)
        {
            AssignControl(PlayerIndex.One, name, padPlayer, gen);
            AssignControl(PlayerIndex.Two, name, padPlayer, gen);
            AssignControl(PlayerIndex.Three, name, padPlayer, gen);
            AssignControl(PlayerIndex.Four, name, padPlayer, gen);
        }

        public void AssignControl(String name, Buttons button)
        {
            AssignControl(PlayerIndex.One, name, button);
            AssignControl(PlayerIndex.Two, name, button);
            AssignControl(PlayerIndex.Three, name, button);
            AssignControl(PlayerIndex.Four, name, button);
        }

        public void AssignControl(String name, Buttons high, Buttons low)
        {
            AssignControl(PlayerIndex.One, name, high, low);
            AssignControl(PlayerIndex.Two, name, high, low);
            AssignControl(PlayerIndex.Three, name, high, low);
            AssignControl(PlayerIndex.Four, name, high, low);
        }

        public void AssignControl(String name, Keys key)
        {
            AssignControl(PlayerIndex.One, name, key);
            AssignControl(PlayerIndex.Two, name, key);
            AssignControl(PlayerIndex.Three, name, key);
            AssignControl(PlayerIndex.Four, name, key);
        }

        public void AssignControl(String name, Keys high, Keys low)
        {
            AssignControl(PlayerIndex.One, name, high, low);
            AssignControl(PlayerIndex.Two, name, high, low);
            AssignControl(PlayerIndex.Three, name, high, low);
            AssignControl(PlayerIndex.Four, name, high, low);
        }

        /// <summary>
        /// Runs the control's delegate now. The result is typically 0, 1 or -1 for the button and
        /// key overloads.
        /// </summary>
        public float ControlState(PlayerIndex player, String name)
        {
            return PlayerControls[player][name]();
        }

        public Input(Game game)
            : base(game)
        {
            PlayerControls = new Dictionary<PlayerIndex, Dictionary<String, InputMethod>>();
            PlayerControls[PlayerIndex.One] = new Dictionary<String, InputMethod>();
            PlayerControls[PlayerIndex.Two] = new Dictionary<String, InputMethod>();
            PlayerControls[PlayerIndex.Three] = new Dictionary<String, InputMethod>();
            PlayerControls[PlayerIndex.Four] = new Dictionary<String, InputMethod>();

            GamePads = new Dictionary<PlayerIndex, Pad>();
            GamePads[PlayerIndex.One] = new Pad(PlayerIndex.One);
            GamePads[PlayerIndex.Two] = new Pad(PlayerIndex.Two);
            GamePads[PlayerIndex.Three] = new Pad(PlayerIndex.Three);
            GamePads[PlayerIndex.Four] = new Pad(PlayerIndex.Four);

            Mouse = new MouseHelper();
            Keyboard = new KeyboardHelper();

            // Registering inside the constructor means that creating an Input is enough for the
            // game to drive its Update.
            game.Components.Add(this);
        }

        public override void Update(GameTime gameTime)
        {
            // The helpers are refreshed here, before base.Update, so that code running later in
            // the frame sees this frame's input.
            GamePads[PlayerIndex.One].Update();
            GamePads[PlayerIndex.Two].Update();
            GamePads[PlayerIndex.Three].Update();
            GamePads[PlayerIndex.Four].Update();

            Mouse.Update();
            Keyboard.Update();

            base.Update(gameTime);
        }

    }
}
