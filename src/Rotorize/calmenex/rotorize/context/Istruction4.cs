/*
 * The fourth tutorial page shows the istr04 background. B pages back to Istruction3, A pages on to
 * Istruction5, and X stops the sound and returns to the main screen. Every choice records the
 * target name and runs the out transition. updateTransition is registered as that transition's
 * tick callback; it fades the back texture by 15 alpha per tick and, once the value would reach
 * zero, stops, resets alpha to 255 and activates the recorded context.
 */
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.managers;
using normeNia.xna.calmenex.normenia.elements;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Rotorize.calmenex.rotorize.context
{
    class Istruction4 : VAbstractScreenContext
    {
        /// <summary>
        /// The target context for the pending fade; null until onInput sets it.
        /// </summary>
        string nameNextContext = null;
        VTexturedSprite background = null;

        bool firstDraw = true;
        public Istruction4(VGameScreen screenParent, string contextName)
            : base(screenParent, contextName) { }

        public override void onInitializeContext()
        {

            base.onInitializeContext();
            firstDraw = true;
            setSoundContext(SoundsResources.sounds);
            background = new VTexturedSprite(this, "background");
            background.loadTexture("content/backgrounds/istr04");
            activeTransitionOut();
            // Without this registration, running the out transition would not call
            // updateTransition and the context would never switch.
            getTransitionOut().setUpdateEntry(updateTransition);
        }
        public override void onUpdate(GameTime gameTime)
        {
            // If the stored pad index points to a disconnected pad, it is replaced before input is
            // handled, so the buttons below are read from a live controller.
            if (!GamePad.GetState(PadResources.controllerPadIdx).IsConnected)
                PadResources.controllerPadIdx = getFirstConnectedMainController();

            base.onUpdate(gameTime);
        }

        public override void onInput(XnaInput.Input gameInput)
        {
            // If several of these buttons are pressed together, the later assignments overwrite
            // the earlier ones; the transition is simply run again.
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.B))
            {
                nameNextContext = "Istruction3";
                getTransitionOut().run();
            }

            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.A))
            {
                nameNextContext = "Istruction5";
                getTransitionOut().run();
            }

            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.X))
            {
                // Sound is stopped only on the way back to the main screen.
                getSoundContext().stop();
                nameNextContext = "mainScreenContext";
                getTransitionOut().run();
            }
        }

        public override void draw(GameTime gameTime)
        {
            base.draw(gameTime);
        }
        public void updateTransition()
        {
            // Returns at once when stop() has already marked the transition finished.
            if (getTransitionOut().isFinished()) return;

            int alpha = getGPUBuffer().getBackTexture().getColor().getAlphaChannel();

            // The step is 15 per tick, so a full 255 alpha fades out in 17 ticks.
            alpha = alpha - 15;

            if (alpha <= 0)
            {
                getTransitionOut().stop();
                // Full alpha is restored before the next context is activated, so it does not
                // inherit a faded back texture.
                getGPUBuffer().getBackTexture().getColor().setAlphaChannel(255);
                _screenParent.setActiveContext(nameNextContext);
                return;
            }

            getGPUBuffer().getBackTexture().getColor().setAlphaChannel(alpha);
        }

    }
}
