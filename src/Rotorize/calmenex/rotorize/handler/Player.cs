/*
 * Ties a player's name, pad index and signed-in gamer to that gamer's picture. getPicture fetches
 * the profile again on every call, so gamer must be assigned first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Rotorize.calmenex.rotorize.handler {
	public class Player {
		public String name;
		public PlayerIndex padIndex;
		public SignedInGamer gamer;
		public Texture2D gamerPicture;
		public Boolean selected = false;

		public Player() {
		}

		public void setGamerProperties() {
			GamerProfile gamerProfile = gamer.GetProfile();
			gamerPicture = gamerProfile.GamerPicture;
        }

		public Texture2D getPicture() {
			setGamerProperties();
			return gamerPicture;
		}	
	}
}
