/*
 * Instruction page that shows a background and starts the "intermedia" music on first entry.
 * Pressing B stops the music and heads to "mainScreenContext"; pressing A heads to "Istruction2".
 * Either button stores the target in nameNextContext and runs the out transition. updateTransition
 * is registered as that transition's update entry. It fades the back-buffer sprite's alpha down,
 * then restores it and activates the stored context. onUpdate re-picks the controller index
 * whenever the current pad reports disconnected.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using normeNia.xna.calmenex.normenia.elements;
using normeNia.xna.calmenex.normenia.managers;
using XnaInput;
using normeNia.xna.calmenex.normenia.commons;
using normeNia.xna.calmenex.normenia.commons.helpers;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.commons.interfaces;
using Rotorize.xna.calmenex.normenia.commons.helpers;

namespace Rotorize.calmenex.rotorize.context {

	class Istruction : VAbstractScreenContext {
		#region Properties
		/// <summary>
		/// Public and only cleared by the B path, so moving on to "Istruction2" with A leaves it
		/// true and the music is not restarted on re-initialization.
		/// </summary>
		public Boolean inplay = false;
		private VTexturedSprite background = null;
		private string nameNextContext = null;
		private Boolean firstDraw = true;
		#endregion

		public Istruction(VGameScreen screenParent, string contextName)
			: base(screenParent, contextName) {
		}

		public override void onInitializeContext() {
			base.onInitializeContext();
			firstDraw = true;
			background = new VTexturedSprite(this, "background");
			background.loadTexture("content/backgrounds/istr01");
			activeTransitionOut();
			getTransitionOut().setUpdateEntry(new VScreenTransition.onTickDelegate(updateTransition));
			if( inplay == false) {
				inplay = true;
				setSoundContext(SoundsResources.sounds);
				getSoundContext().play("intermedia");
			}
		}

		public override void onUpdate(GameTime gameTime) {
			// Checked before base.onUpdate so that input read in this frame uses a connected pad's
			// index.
			if (GamePad.GetState(PadResources.controllerPadIdx).IsConnected == false) {
				PadResources.controllerPadIdx = getFirstConnectedMainController();
			}
			
			base.onUpdate(gameTime);
		}
		public override void draw(GameTime gameTime) {
			base.draw(gameTime);
		}

		public override void onInput(Input gameInput) {

			if(gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.B)) {
				getSoundContext().stop();
				inplay = false;
				nameNextContext = "mainScreenContext";
				getTransitionOut().run();
			}
			// Both buttons are tested in the same call, so if B and A arrive together the A branch
			// runs last and its "Istruction2" wins.
			if(gameInput.GamePads[PadResources.controllerPadIdx].JustPressed(Buttons.A)) {
				nameNextContext = "Istruction2";
				getTransitionOut().run();
			}
		} 
		public void updateTransition() {
			// After stop() the transition reports finished, so later ticks do nothing.
			if (getTransitionOut().isFinished()) return;
				// Each tick subtracts 15: 255, 240, … 15, 0, so 17 ticks reach 0. Alpha is reset
				// to 255 so the shared back texture is opaque for whichever context draws it next.
				int alpha = getGPUBuffer().getBackTexture().getColor().getAlphaChannel();
				alpha = alpha - 15;
				if (alpha <= 0) {
					getTransitionOut().stop();
					getGPUBuffer().getBackTexture().getColor().setAlphaChannel(255);
					_screenParent.setActiveContext(nameNextContext);
				} 
				else {
					getGPUBuffer().getBackTexture().getColor().setAlphaChannel(alpha);
				}
			}
		}
}
