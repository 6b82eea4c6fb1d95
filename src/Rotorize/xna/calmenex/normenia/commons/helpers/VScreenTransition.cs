/*
 * A timed transition that forwards ticks to a callback. The constructor creates a 60 fps VFpsTimer
 * whose tick calls internalUpdate, which invokes the delegate set through setUpdateEntry. The
 * timer advances only when update(gameTime) is called. run() clears the finished flag and starts
 * the timer, and stop() sets the flag and stops it. Register the callback before the timer ticks,
 * because internalUpdate invokes _onTick without a null check.
 */
using System.Threading;
using normeNia.xna.calmenex.normenia.managers;
using normeNia.xna.calmenex.normenia.commons.handlers;
using normeNia.xna.calmenex.normenia.commons.helpers;

namespace Rotorize.xna.calmenex.normenia.commons.helpers
{
    public class VScreenTransition
    {
        public delegate void onTickDelegate();
        protected VFpsTimer _fpsTimer;
        protected onTickDelegate _onTick;
        protected VAbstractScreenContext _sourceContext;
        protected VAbstractScreenContext _targetContext;
        protected VGameScreen _screenParent;
        /// <summary>
        /// Starts false, so isFinished() reports false before the first run or stop.
        /// </summary>
        protected bool _finished = false;
        private Thread loadingContentThread = null;
        private bool loadingFlag = false;

        public VScreenTransition(VGameScreen screen)
        {
            this._fpsTimer = new VFpsTimer(60);
            this._fpsTimer.setTickCallBack(new VFpsTimer.onTickDelegate(internalUpdate));
            setFps(60);
            this._screenParent = screen;
        }
        /// <summary>
        /// These values are only stored here; none of the shown members read them.
        /// </summary>
        public void setTransitionsContext(VAbstractScreenContext source, VAbstractScreenContext target, bool loading) { this.loadingFlag = loading; this._sourceContext = source; this._targetContext = target; }
        public bool isFinished() { return this._finished; }
        public void setFinishState() { this._finished = true; }
        public void setFps(int fps) { this._fpsTimer.setFps(fps); }
        public void setUpdateEntry(onTickDelegate update) { this._onTick = update; }
        /// <summary>
        /// Throws NullReferenceException if a tick occurs before setUpdateEntry has been called.
        /// </summary>
        private void internalUpdate() { _onTick(); }
        public void run() { _finished = false; _fpsTimer.run(); }
        public void stop() { _finished = true; _fpsTimer.stop(); }
        /// <summary>
        /// Ticks are produced only through this call, so the owning context must forward its game
        /// time each update.
        /// </summary>
        public void update(Microsoft.Xna.Framework.GameTime gameTime) { _fpsTimer.update(gameTime); }
    }



}
