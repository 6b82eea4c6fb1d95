/*
 * Times a frame animation. While not stopped, update adds the elapsed milliseconds and, once the
 * total passes the interval, steps through nextFrame or previousFrame according to _direction,
 * fires onFrameChangeEvent and resets the timer. Subclasses provide the actual frame stepping,
 * since the base nextFrame and previousFrame do nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using normeNia.xna.calmenex.normenia.managers;

namespace normeNia.xna.calmenex.normenia.elements.framestrip
{
    public class VAbstractFrameStrip : IDisposable
    {
        /// <summary>
        /// Several values coincide: forward and SINGLE are both 0, and rewind and LOOP are both 1.
        /// They can share values only because direction and modality are kept in separate fields.
        /// </summary>
        public static int DIRECTION_FORWARD = 0;
        public static int DIRECTION_REWIND = 1;
        public static int LOOP = 1;
        public static int SINGLE = 0;
        public static int DIRECTION_STOP = 2;

        protected VGameManager _game;

        protected int _frameIndex;
        protected int _direction;
        protected float _timing = 0.0f;
        /// <summary>
        /// The interval is in milliseconds and defaults to 100; setTiming replaces it.
        /// </summary>
        protected float _timeInterval = 100.0f;
        protected Boolean _isStopped = true;
        protected int modality = SINGLE;

        public delegate void onFrameChangeDelegate();
        public onFrameChangeDelegate onFrameChangeEvent = null;

        public delegate void onFrameFinishDelegate();
        public onFrameFinishDelegate onFrameFinishEvent = null;

        public VAbstractFrameStrip(VGameManager game) 
        {
            _game = game;
        }

        public void setModality(int mod) 
        {
            this.modality = mod;
        }

        public int getFrameIndex() { return _frameIndex; }

        public void setTiming(float timing) 
        {
            this._timeInterval = timing;
        }

        public virtual void nextFrame() 
        {
        }

        public virtual void restart() 
        {
            // The accumulated _timing is left as it is, so the first step after a restart can come
            // sooner than a full interval.
            _frameIndex = 0;
            _isStopped = false;
        }

        public virtual void previousFrame() 
        {
        }

        public Boolean isStopped() 
        {
            return _isStopped;
        }

        public virtual void stop() 
        {
            _isStopped = true;
        }

        public virtual void play() 
        {
            _isStopped = false;
        }

        public virtual void update(GameTime gameTime) 
        {
            if (_isStopped) return;
            _timing += (float) gameTime.ElapsedGameTime.TotalMilliseconds;

            // At about 16.7 ms per frame with a 100 ms interval, the total is 100.2 after six
            // updates, which is over 100, so a step happens. The timer then resets to 0,
            // discarding the excess, so there is at most one step per update. With DIRECTION_STOP,
            // neither branch runs, but the change event still fires.
            if(_timing > _timeInterval) 
            {
                if (_direction == DIRECTION_FORWARD) nextFrame();
                else if (_direction == DIRECTION_REWIND) previousFrame();

                if (onFrameChangeEvent != null) onFrameChangeEvent();
                _timing = 0.0f;
            }
        }

        public virtual void Dispose() 
        {
        }
    }
}
