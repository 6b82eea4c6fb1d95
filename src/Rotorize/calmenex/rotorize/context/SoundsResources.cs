/*
 * Holds two static VSoundManager instances, one for music and one for effects. Both come from
 * "Content\\sound" and "rotorizeSound" but use different wave and sound banks. initSounds must run
 * before anything touches sounds or effect, including Istruction playing "intermedia", since both
 * start null. musicOn and effectsOn mirror the last state handed to each manager's setActive.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using normeNia.xna.calmenex.normenia.commons;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.commons.helpers;
using normeNia.xna.calmenex.normenia.commons.interfaces;
using normeNia.xna.calmenex.normenia.managers;
using XnaInput;
using normeNia.xna.calmenex.normenia.commons.sound;
using Rotorize.calmenex.rotorize.handler;
using Rotorize.xna.calmenex.normenia.commons;
namespace Rotorize.calmenex.rotorize.context {
	class SoundsResources {
		public static VSoundManager sounds = null;
		public static VSoundManager effect = null;
		public static Boolean musicOn = true;
		public static Boolean effectsOn = true;
		public static void initSounds() {
			initialize("Content\\sound", "rotorizeSound", "wave", "sound");
			initializeEff("Content\\sound", "rotorizeSound", "effect_wave", "effects");
		}
		private static void initialize(String soundRoot, String soundFile, String waveBank, String soundBank) {
			sounds = new VSoundManager();
			sounds.initialize(soundRoot, soundFile, waveBank, soundBank);
		}
		private static void initializeEff(String soundRoot, String soundFile, String waveBank, String soundBank) {
			effect = new VSoundManager();
			effect.initialize(soundRoot, soundFile, waveBank, soundBank);
		}
		/// <summary>
		/// The flag is assigned before the call, so invoking this before initSounds changes musicOn
		/// and then throws a NullReferenceException on sounds.
		/// </summary>
		public static void setMusicState(Boolean state) {
			musicOn = state;
			sounds.setActive(state);
		}
		/// <summary>
		/// Same order as setMusicState: effectsOn changes even if effect is still null and the call
		/// throws.
		/// </summary>
		public static void setEffectState(Boolean state) {
			effectsOn = state;
			effect.setActive(state);
		}
	}
}
