/*
 * Implements the context handler callbacks for the game screen. onEngineInitialized loads the
 * sounds and constructs every named context, and onGameStart activates one of them by name, so it
 * depends on that context already having been built.
 */
using normeNia.xna.calmenex.normenia.commons.interfaces;
using normeNia.xna.calmenex.normenia.managers;
using Rotorize.calmenex.rotorize.context;

namespace calmenex.rotorize.handler
{
    /// <summary>
    /// Builds every screen context once the engine is ready, then opens the "Calmenex" context when
    /// the game starts.
    /// </summary>
    internal class GameHandler : VGameContextHandler
    {
        public void onGameStart(VGameScreen screen)
        {
            // This name must match the one given to the Calmenex context in onEngineInitialized.
            screen.setActiveContext("Calmenex");
        }

        public void onEngineInitialized(VGameScreen screen)
        {
            // Sounds are initialized before any context is constructed.
            Rotorize.calmenex.rotorize.context.SoundsResources.initSounds();

            // The string passed to each constructor is the name the screen uses to find the
            // context, as in setActiveContext, so renaming one means updating every call that
            // activates it.
            new calmenex.rotorize.context.MainScreenContext(screen, "mainScreenContext");
            new calmenex.rotorize.context.SelectPlayerContext(screen, "SelectPlayerContext");
            new Rotorize.calmenex.rotorize.context.MatrixScreenHandler(screen, "MatrixScreenHandler");
            new Rotorize.calmenex.rotorize.context.ResultContext(screen, "ResultContext");
            new Rotorize.calmenex.rotorize.context.SelectLevels(screen, "SelectLevels");
            new calmenex.rotorize.context.SelectDim(screen, "SelectDim");
            new Rotorize.calmenex.rotorize.context.Info(screen, "Info");
            new Rotorize.calmenex.rotorize.context.Calmenex(screen, "Calmenex");
            new calmenex.rotorize.context.Options(screen, "Options");

            // These names keep the Istruction spelling, so lookups must use it exactly.
            new Rotorize.calmenex.rotorize.context.Istruction(screen, "Istruction");
            new Rotorize.calmenex.rotorize.context.Istruction2(screen, "Istruction2");
            new Rotorize.calmenex.rotorize.context.Istruction3(screen, "Istruction3");
            new Rotorize.calmenex.rotorize.context.Istruction4(screen, "Istruction4");
            new Rotorize.calmenex.rotorize.context.Istruction5(screen, "Istruction5");
            new Rotorize.calmenex.rotorize.context.Istruction6(screen, "Istruction6");
        }
    }
}
