/*
 * Shows one centered background, plays the "intermedia" cue and returns to "mainScreenContext"
 * when the controlling pad presses B. Leaving goes through the transition-out: onInput stores the
 * target name and starts the transition. updateTransition, registered as its update entry, fades
 * the GPU back buffer and switches contexts once the fade ends. onUpdate keeps
 * PadResources.controllerPadIdx pointing at a connected pad before the base update runs.
 */
using System;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.elements;
using normeNia.xna.calmenex.normenia.managers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Rotorize.xna.calmenex.normenia.commons.helpers;
using Rotorize.calmenex.rotorize.context;
namespace Rotorize.calmenex.rotorize.context
{
    class Info : VAbstractScreenContext
    {

        private VTexturedSprite background = null;
        public string strbackGround = null;
        private string nameNextContext = null;
        private bool firstDraw = true;

        public Info(VGameScreen screenParent, String contextName)
            : base(screenParent, contextName)
        { 
        
        }
        public override void onInitializeContext()
        {
            
            base.onInitializeContext();
            this.firstDraw = true;
            this.background = new VTexturedSprite(this, "background");
            this.background.loadTexture("content/backgrounds/credits");
            this.background.getBoundingBox().setOriginToCenter();
            // 1280 / 2 and 720 / 2 give (640, 360), and because the origin was centered first, the
            // texture's center lands on that point.
            this.background.getBoundingBox().setPosition(1280 / 2, 720 / 2);
            this.activeTransitionOut();
            this.getTransitionOut().setUpdateEntry(updateTransition);
            this.setSoundContext(SoundsResources.sounds);
            this.getSoundContext().play("intermedia");
        }
        public override void onInput(XnaInput.Input gameInput)
        {
            if (gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.B))
            {
                // The name must be stored before run(), because updateTransition reads it only
                // when the fade completes.
                nameNextContext = "mainScreenContext";
                getTransitionOut().run();
            }
        }
        public override void draw(GameTime gameTime)
        {
            base.draw(gameTime);

        }

        public override void onUpdate(GameTime gameTime)
        {
            if(!GamePad.GetState(PadResources.controllerPadIdx).IsConnected)
                    PadResources.controllerPadIdx = getFirstConnectedMainController();

            base.onUpdate(gameTime);
        }
        public void updateTransition()
        {
            // Once the transition reports finished, further calls do nothing.
            if (this.getTransitionOut().isFinished()) return;
            int alpha = this.getGPUBuffer().getBackTexture().getColor().getAlphaChannel();            
            // Each call lowers alpha by 15, so from 255 the 17th call reaches 0. That call stops
            // sound and transition, restores alpha to 255 for the next context and switches to it.
            alpha -= 15;
            if (!(alpha > 0))
            {
                this.getSoundContext().stop();
                this.getTransitionOut().stop();
                this.getGPUBuffer().getBackTexture().getColor().setAlphaChannel(255);
                this._screenParent.setActiveContext(this.nameNextContext);
            }
            else
                this.getGPUBuffer().getBackTexture().getColor().setAlphaChannel(alpha);
        }
    }
}
