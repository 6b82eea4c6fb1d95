/*
 * Fades a full-screen background in and then out, and then makes the parent screen switch to
 * "mainScreenContext". onInitializeContext places the sprite at alpha 0 and starts a VFpsTimer
 * constructed with 60, with updateAlpha as its tick callback. onUpdate passes each frame's time to
 * that timer, so initialization must come first or timer is still null.
 */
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
namespace Rotorize.calmenex.rotorize.context {

	internal class Calmenex : VAbstractScreenContext {
		#region Properties
		private VTexturedSprite background = null;
		private VFpsTimer timer = null;
		private bool stop = false;
		private int offset = 2;
		#endregion
		public Calmenex(VGameScreen screenParent, string contextName)
			: base(screenParent, contextName) {
		}


		public override void onInitializeContext() {
			base.onInitializeContext();

			background = new VTexturedSprite(this, "background");
			background.loadTexture("content/backgrounds/calmenex");
			background.getBoundingBox().setOriginToCenter();
			background.getBoundingBox().setPosition(640, 360);
			background.getColor().setAlphaChannel(0);
			
			timer = new VFpsTimer(60);
			timer.setTickCallBack(new VFpsTimer.onTickDelegate(updateAlpha));
			timer.run();

		}

		/// <summary>
		/// Alpha starts at 0 and climbs by 2 (2, 4, … 254). At 254 the step flips to -2 and stop is
		/// set, so alpha goes back down to 0, where the timer stops and the context switches. This
		/// works only because even steps from 0 land exactly on 254; an odd start or step would
		/// never equal 254.
		/// </summary>
		public void updateAlpha() {
			int alpha = background.getColor().getAlphaChannel();
			if (alpha == 254) {
				offset = -offset;
				stop = true;
			}

			alpha = alpha + offset;
			background.getColor().setAlphaChannel(alpha);
			// Without stop, a 0 reached on the way up would end the fade too early.
			if (alpha == 0 && stop) {
				timer.stop();
				_screenParent.setActiveContext("mainScreenContext");
			}
		}

		public override void onUpdate(GameTime gameTime) {
			timer.update(gameTime);
		}

		
	}

}
