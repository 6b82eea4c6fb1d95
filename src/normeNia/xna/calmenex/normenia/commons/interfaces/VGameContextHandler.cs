/*
 * A public interface whose implementers receive the VGameScreen through two callbacks,
 * onEngineInitialized and onGameStart.
 */
using normeNia.xna.calmenex.normenia.managers;

namespace normeNia.xna.calmenex.normenia.commons.interfaces
{
    public interface VGameContextHandler
    {
        void onEngineInitialized(VGameScreen screen);
        void onGameStart(VGameScreen screen);
        
    }
}
