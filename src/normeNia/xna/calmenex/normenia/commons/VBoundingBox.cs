/*
 * Holds a sprite's position, rotation, scale, origin and clip rectangle, along with its unscaled
 * size and a cached scaled size. Each setter that changes the native size or the scale recomputes
 * the cache as native times scale. The origin changes only through explicit calls and does not
 * follow later size changes.
 */
#region Using directives
using Microsoft.Xna.Framework;
//----------
using normeNia.xna.calmenex.normenia.constants;
using normeNia.xna.calmenex.normenia.elements.generics;
#endregion

namespace normeNia.xna.calmenex.normenia.Commons
{
    public class VBoundingBox : VDisposableComponent
    {
        /// <summary>
        /// Vector2 is a struct, so each field gets its own copy of the shared constant, and the
        /// per-component setters below change only this instance.
        /// </summary>
        protected Vector2 _position = NormeNiaConstants.V2_ZERO;
        protected Vector2 _nativeDimension = NormeNiaConstants.V2_ZERO;
        protected Vector2 _scaledDimension = NormeNiaConstants.V2_ZERO;
        protected Vector2 _scale = NormeNiaConstants.V2_ONE;
        protected Vector2 _origin = NormeNiaConstants.V2_ZERO;
        protected float _rotation = NormeNiaConstants.FLOAT_ZERO;
        protected Rectangle _clipRectangle = Rectangle.Empty;

        //Constructor 
        public VBoundingBox()
        {
             // Both sizes are zero here and the scale is one, so this copy equals what
             // calculateScaledDimension would give.
             _scaledDimension = _nativeDimension;
        }

        public VBoundingBox(Vector2 position, Vector2 dimension)
        {
            _position = position;
            _nativeDimension = dimension;
            calculateScaledDimension();
        }

        /// <summary>
        /// The chained constructor computes the size with a scale of one, so it is recomputed here
        /// after the given scale is set. For example, dimension (100,50) with scale (2,0.5) gives
        /// (200,25).
        /// </summary>
        public VBoundingBox(Vector2 position, Vector2 dimension, Vector2 scale) : this (position,dimension) 
        {
            _scale = scale;   
            calculateScaledDimension();
        }

        /// <summary>
        /// Rotation does not enter the scaled dimension, so no recalculation is needed.
        /// </summary>
        public VBoundingBox(Vector2 position, Vector2 dimension, Vector2 scale, float rotation) : this (position, dimension,scale)
        {
            _rotation = rotation;
        }

        public void setClipRectangle(Rectangle clip) { _clipRectangle = clip; }
        public Rectangle getClipRectangle() { return _clipRectangle; }

        public virtual void setPosition(Vector2 position) { _position = position; }
        public virtual void setPosition(float X, float Y) { _position.X = X; _position.Y = Y; }
        public virtual Vector2 getPosition() { return _position; }

        public virtual void setNativeDimension(Vector2 dimension) { _nativeDimension = dimension; calculateScaledDimension(); }
        public virtual void setNativeDimension(float X, float Y) { _nativeDimension.X = X; _nativeDimension.Y = Y; calculateScaledDimension(); }
        
        public virtual void setScale(Vector2 scale) { _scale = scale; calculateScaledDimension(); }
        public virtual void setScale(float X, float Y) { _scale.X = X; _scale.Y = Y; calculateScaledDimension(); }
        public virtual void setRotation(float rotation) { _rotation = rotation; }

        public virtual Vector2 getNativeDimension() { return _nativeDimension; }
        public virtual Vector2 getScaledDimension() { return _scaledDimension; }
        public virtual Vector2 getScale() { return _scale; } 
        public virtual float getRotation() { return _rotation; }

        public virtual void calculateScaledDimension() { _scaledDimension.X = _nativeDimension.X * _scale.X; _scaledDimension.Y = _nativeDimension.Y * _scale.Y; }
        /// <summary>
        /// The centre comes from the native size, not the scaled one, so native (100,50) gives
        /// origin (50,25) at any scale. Call this after the native size is set, because it is not
        /// recomputed later.
        /// </summary>
        public virtual void setOriginToCenter() { _origin.X = _nativeDimension.X/2.0f; _origin.Y = _nativeDimension.Y/2.0f; }
        public virtual void setOriginToLeftCorner() { _origin.X = NormeNiaConstants.FLOAT_ZERO; _origin.Y = NormeNiaConstants.FLOAT_ZERO; }
        public virtual void setOriginTo(float X, float Y) { _origin.X = X; _origin.Y = Y; }
        public virtual void setOriginTo(Vector2 origin) { _origin = origin; } 

       public virtual Vector2 getOrigin() { return _origin;}

       /// <summary>
       /// The box holds only value fields, so there is nothing to release.
       /// </summary>
       public override void onDisposing()
       {
       }
    }
}
