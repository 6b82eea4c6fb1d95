/*
 * Steps through equal-width frames laid side by side in one texture, turning the current frame
 * index into a source rectangle. Callers draw getCurrentFrame, the whole sheet, clipped by
 * getRectangleBound. nextFrame and previousFrame move the inherited index with wrap-around and
 * recompute the rectangle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using normeNia.xna.calmenex.normenia.managers;


namespace normeNia.xna.calmenex.normenia.elements.framestrip
{
    class VMultiFrameStrip : VAbstractFrameStrip
    {
        protected Texture2D _texture;
        protected int _width;
        protected int _height;
        protected int _frameNumber;
        protected Rectangle _currentFrame;

        public VMultiFrameStrip(VGameManager game, String texture, int nFrame, int width, int height) : base(game)
        {
        	this._width = width;
        	this._height = height;
        	this._frameNumber = nFrame;
        	this._texture = _game.Content.Load<Texture2D>(texture);
        	this._currentFrame = new Rectangle();
        	// Computing the rectangle here makes getRectangleBound valid before any frame step.
        	this.calculateRectBound();
        }

        public Vector2 getSize()
        {
        	return new Vector2(_width, _height);
        }
 
        /// <summary>
        /// The index goes up to _frameNumber - 1 before wrapping to 0, so nFrame=4 cycles through
        /// four positions, 0 to 3.
        /// </summary>
        public override void nextFrame()
        {
        	// A stopped strip keeps its current frame.
        	if(_isStopped) { return;}
        	if(_frameIndex == _frameNumber - 1)
        	{
        		_frameIndex = 0;
        	}
        	else
        	{
        		_frameIndex++;
        	}
        	this.calculateRectBound();
    	}
   
        /// <summary>
        /// Stepping back from 0 wraps to _frameNumber - 1, the last frame nextFrame reaches.
        /// </summary>
        public override void previousFrame()
        {
        	if(_isStopped) { return;}
        	if(_frameIndex == 0)
        	{
        		_frameIndex = _frameNumber - 1;
        	}
        	else
        	{
				_frameIndex--;
        	}
        	this.calculateRectBound();
    	}
    
    	public void calculateRectBound()
        {
     		// Frames start at the top edge: with width 64 and index 2 the rectangle is (128, 0,
     		// 64, height).
     		this._currentFrame = new Rectangle(_frameIndex * _width,0,_width,_height);
      	}
		
		public Texture2D getCurrentFrame()
		{
			// Returns the full texture, not a single frame.
			return this._texture;
		}
		
		public Rectangle getRectangleBound()
		{
			return this._currentFrame;
		}
    }
}
