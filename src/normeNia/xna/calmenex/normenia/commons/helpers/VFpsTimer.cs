/*
 * Calls a callback at a fixed rate driven by the game's elapsed time, and only while running:
 * update adds each frame's milliseconds and fires the callback once the sum passes 1000 / fps.
 */
using normeNia.xna.calmenex.normenia.commons.handlers;
using Microsoft.Xna.Framework;


namespace normeNia.xna.calmenex.normenia.commons.helpers
{
    /**
     * FPS BASED TIMER
     */
    public class VFpsTimer
    {
        private static int ONE_SECONDS = 1000;

        public delegate void onTickDelegate();

        private onTickDelegate _onTick = null;

        private float _interval = 0;
        private int _fps = 60;
        private bool _running = false;

        private VFpsTimer()
        {
        }

        public VFpsTimer(int fps)
        {
            this._fps = fps;
        }

        public void setFps(int fps)
        {
            this._fps = fps;
        }

        public void run()
        {
            _running = true;
        }

        public void stop()
        {
            _running = false;
        }

        public void setTickCallBack(onTickDelegate callback)
        {
            _onTick = callback;
        }

        public void update(GameTime gameTime)
        {
            if (!this._running) return;

            // The threshold uses integer division, so at 60 fps it is 16 ms. With 16.7 ms frames,
            // the first update brings the sum to 16.7 and the second fires and resets it, so ticks
            // come every other frame. The frame that fires adds no time. An fps of 0 throws a
            // divide-by-zero, and the callback must be set before run.
            if ((this._interval) > (ONE_SECONDS / this._fps))
            {
                this._interval = 0;
                this._onTick();
            }
            else this._interval += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
        }
    }
}
