/*
 * Shows one instruction page as a full-screen background and waits for pad input. D-pad left or
 * right picks the previous or next page, and B stops the sound and picks the main screen. Each
 * choice starts the outgoing transition, which calls updateTransition to fade this context's
 * back-buffer texture out. When the fade reaches zero it activates the chosen context. Each update
 * also re-picks the shared pad index when that pad is disconnected.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using normeNia.xna.calmenex.normenia.managers;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.elements;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using XnaInput;
using Rotorize.xna.calmenex.normenia.commons.helpers;

namespace Rotorize.calmenex.rotorize.context
{
    class Istruction2 : VAbstractScreenContext
    {
        /// <summary>
        /// Set by onInput and read only when the fade ends, so the last button pressed before the
        /// fade finishes decides where the screen goes.
        /// </summary>
        String nameNextContext = null;
        VTexturedSprite background = null;
        Boolean firstDraw = true;

        public Istruction2(VGameScreen screenParent, String contextName)
            : base(screenParent, contextName)
        {

        }

        public override void onInitializeContext()
        {
            base.onInitializeContext();
            
            this.firstDraw = true;

            this.background = new VTexturedSprite(this, "background");
            this.background.loadTexture("content/backgrounds/istr02");

            // Must run before setUpdateEntry below, because getTransitionOut returns null until a
            // transition has been created.
            this.activeTransitionOut();

            this.setSoundContext(SoundsResources.sounds);

            // The base onUpdate updates this transition every frame, so updateTransition is driven
            // from there once the transition runs.
            this.getTransitionOut().setUpdateEntry(this.updateTransition);
        }



        public override void onUpdate(GameTime gameTime)
        {
            // If the stored pad has been unplugged, switch to the first connected pad so input
            // keeps working. If no pad is connected, the index is left unchanged.
            if (!GamePad.GetState(PadResources.controllerPadIdx).IsConnected)
                PadResources.controllerPadIdx = this.getFirstConnectedMainController();

            base.onUpdate(gameTime);
        }

        public override void onInput(Input gameInput)
        {
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.DPadLeft))
            {
                nameNextContext = "Istruction";
                this.getTransitionOut().run();
            }

            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.DPadRight))
            {
                nameNextContext = "Istruction3";
                this.getTransitionOut().run();
            }


            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.B))
            {
                // Only the exit to the main screen stops the sound, so the sound carries on while
                // the player pages between instructions.
                this.getSoundContext().stop();
                nameNextContext = "mainScreenContext";
                this.getTransitionOut().run();
            }
        }

        public override void draw(GameTime gameTime)
        {
            base.draw(gameTime);
        }



        public void updateTransition()
        {
            // Once the transition is finished this does nothing, so it never lowers the alpha
            // further or re-activates a context.
            if (this.getTransitionOut().isFinished()) return;



            int alpha = this.getGPUBuffer().getBackTexture().getColor().getAlphaChannel();
            // The fade steps 15 per update: 255 reaches 0 after 17 updates (255 / 15 = 17).
            alpha -= 15;

            if (alpha <= 0)
            {
                this.getTransitionOut().stop();
                // Restores full opacity before switching, so the buffer is not left transparent if
                // this context is shown again.
                this.getGPUBuffer().getBackTexture().getColor().setAlphaChannel(255);
                this._screenParent.setActiveContext(nameNextContext);
            }
            else this.getGPUBuffer().getBackTexture().getColor().setAlphaChannel(alpha);
        }
    }
}
