/*
 * Static pad and gamer state shared across screens: the active controller index, a player count,
 * four pad slots where -1 means empty, and a matching signed-in-gamer array. initialize must be
 * given a ContentManager before pressAImg is anything but null. reset empties every slot (-1 and
 * null) and zeroes the count, but leaves controllerPadIdx and pressAImg as they are.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Rotorize.calmenex.rotorize.context {
	public class PadResources {
		public static PlayerIndex controllerPadIdx = PlayerIndex.One;
		public static int numPlayersInGame = 0;
		public static int[] playerPadsIndexes = new int[] { -1, -1, -1, -1 };
		public static SignedInGamer[] totalSignedInGamer = new SignedInGamer[ 4 ];
		public static Texture2D pressAImg = null;
		
	    public static void initialize(ContentManager content) {
			pressAImg = content.Load<Texture2D>("content/backgrounds/pressa");
		}
		public static void reset() {
			for (int pads = 0; pads < playerPadsIndexes.Length; pads++) {
				playerPadsIndexes[pads] = -1;
				totalSignedInGamer[ pads ] = null;
			}
			numPlayersInGame = 0;
		}
		
	}
}
