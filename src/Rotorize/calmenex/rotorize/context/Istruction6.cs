/*
 * Shows the sixth instruction page as a full-screen background and waits for pad input. B fades
 * out back to the "Istruction5" page, and X stops the music and fades out to the main menu.
 * Neither button switches screens directly: each records the target name and starts the fade-out
 * transition. updateTransition, registered as the transition's update entry in
 * onInitializeContext, lowers the back texture's alpha on each step and asks the parent screen to
 * activate the recorded context once alpha reaches zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.managers;
using normeNia.xna.calmenex.normenia.elements;
using normeNia.xna.calmenex.normenia.commons.helpers;
using XnaInput;

namespace Rotorize.calmenex.rotorize.context
{
    class Istruction6 : VAbstractScreenContext
    {
        /**
         * The name of the next context to show
         */
        private String nameNextContext = null;

        private VTexturedSprite background = null;

        private bool firstDraw = true;

        public Istruction6(VGameScreen screenParent, String contextName)
            : base(screenParent, contextName)
        {
        }


        public override void onInitializeContext()
        {
            base.onInitializeContext();
            firstDraw = true;

            background = new VTexturedSprite(this, "background");
            background.loadTexture("content/backgrounds/istr06");

            setSoundContext(SoundsResources.sounds);

            activeTransitionOut();
            getTransitionOut().setUpdateEntry(updateTransition);

        }

        /// <summary>
        /// If the pad chosen at the main menu has been disconnected, control moves to the first
        /// connected main controller before the base update runs, so the onInput call that follows
        /// reads a live pad.
        /// </summary>
        public override void onUpdate(GameTime gameTime)
        {
            // Check connection with right pad
            if (!GamePad.GetState(PadResources.controllerPadIdx).IsConnected)
                PadResources.controllerPadIdx = getFirstConnectedMainController();    //Update base class
            base.onUpdate(gameTime);
        }

        //BOUTONS : BACK POUR MONTER DE 1, X POUR RETOURNER AU MENU
        public override void onInput(Input gameInput)
        {
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.B))
            {
                nameNextContext = "Istruction5";
                this.getTransitionOut().run();
            }

            // B and X are checked independently; if both are pressed in the same frame, the X
            // branch runs last and its target name wins.
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.X))
            {
                getSoundContext().stop();
                nameNextContext = "mainScreenContext";
                this.getTransitionOut().run();
            }
        }


        public override void draw(GameTime gameTime)
        {
            base.draw(gameTime);
        }

        /**
         * The transition  
         */
        public void updateTransition()
        {
            // Steps stop once the transition reports finished, so a late call does not fade or
            // switch again.
            if (getTransitionOut().isFinished()) return;

            int alpha = getGPUBuffer().getBackTexture().getColor().getAlphaChannel();
            // Fading from a full 255 in steps of 15 reaches exactly 0 on the 17th step (255 - 15 *
            // 17 = 0), which triggers the switch; alpha is set back to 255 first so the next
            // context starts fully opaque.
            alpha -= 15;

            if (alpha <= 0)
            {
                getTransitionOut().stop();
                getGPUBuffer().getBackTexture().getColor().setAlphaChannel(255);
                _screenParent.setActiveContext(nameNextContext);
            }
            else getGPUBuffer().getBackTexture().getColor().setAlphaChannel(alpha);
        }

    }
}
