/*
 * Shared default values used to initialise fields elsewhere, such as the zero and unit vectors for
 * positions and scales.
 */
#region Using directives
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
#endregion
namespace normeNia.xna.calmenex.normenia.constants
{
    /// <summary>
    /// NormeNiaConstants class
    /// </summary>
    public class NormeNiaConstants
    {
        public NormeNiaConstants() { }
        public static Vector2 V2_ZERO = new Vector2(0, 0);
        public static Vector2 V2_ONE = new Vector2(1, 1);
        public static float FLOAT_ONE = 1.0f;
        public static float FLOAT_ZERO = 0;
        /// <summary>
        /// The integer forms come from the float ones by truncating casts: 1.0f becomes 1, and 0
        /// stays 0.
        /// </summary>
        public static int INT_ONE = (int)NormeNiaConstants.FLOAT_ONE;
        public static int INT_ZERO = (int)NormeNiaConstants.FLOAT_ZERO;
    }
}
