/*
 * Wraps a single 2D point with per-axis accessors. The point starts at zero unless a vector or
 * coordinates are given.
 */
#region Using directives
using normeNia.xna.calmenex.normenia.constants;
using Microsoft.Xna.Framework;
#endregion

namespace normeNia.xna.calmenex.normenia.Commons
{
    /// <summary>
    /// VPosition class
    /// </summary>
    public class VPosition
    {
        protected Vector2 _position = NormeNiaConstants.V2_ZERO;

        public VPosition() { }

        public VPosition(Vector2 position) { _position = position; }
        /// <summary>
        /// Vector2 is a struct, so setting X and Y on the field changes only this instance's copy
        /// of V2_ZERO.
        /// </summary>
        public VPosition(float X, float Y) { _position.X = X; _position.Y = Y; }

        public float getPositionX() { return _position.X; }
        public float getPositionY() { return _position.Y; }

        public void setPositionX(float X) {  _position.X = X; }
        public void setPositionY(float Y) { _position.Y = Y; }
    }
}
