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
        public calmenex.rotorize.context.MainScreenContext sc01;

        public void onGameStart(VGameScreen screen)
        {
            // This name must match the one given to the Calmenex context in onEngineInitialized.
            screen.setActiveContext("Calmenex");
        }

        public void onEngineInitialized(VGameScreen screen)
        {
            // Sounds load before any screen context is built.
            Rotorize.calmenex.rotorize.context.SoundsResources.initSounds();

            // Each context is created with the screen and a name string; those strings are what
            // setActiveContext uses, so renaming one means changing every call that opens it.
            calmenex.rotorize.context.MainScreenContext sc01 = new calmenex.rotorize.context.MainScreenContext(screen, "mainScreenContext");
            calmenex.rotorize.context.SelectPlayerContext sc02 = new calmenex.rotorize.context.SelectPlayerContext(screen, "SelectPlayerContext");
            Rotorize.calmenex.rotorize.context.MatrixScreenHandler sc03 = new Rotorize.calmenex.rotorize.context.MatrixScreenHandler(screen, "MatrixScreenHandler");
            Rotorize.calmenex.rotorize.context.ResultContext sc04 = new Rotorize.calmenex.rotorize.context.ResultContext(screen, "ResultContext");
            Rotorize.calmenex.rotorize.context.SelectLevels sc05 = new Rotorize.calmenex.rotorize.context.SelectLevels(screen, "SelectLevels");
            calmenex.rotorize.context.SelectDim sc06 = new calmenex.rotorize.context.SelectDim(screen, "SelectDim");
            Rotorize.calmenex.rotorize.context.Info sc07 = new Rotorize.calmenex.rotorize.context.Info(screen, "Info");
            Rotorize.calmenex.rotorize.context.Calmenex sc08 = new Rotorize.calmenex.rotorize.context.Calmenex(screen, "Calmenex");
            calmenex.rotorize.context.Options sc09 = new calmenex.rotorize.context.Options(screen, "Options");

            // The instruction pages are separate contexts, Istruction through Istruction6.
            Rotorize.calmenex.rotorize.context.Istruction sc10 = new Rotorize.calmenex.rotorize.context.Istruction(screen, "Istruction");
            Rotorize.calmenex.rotorize.context.Istruction2 sc11 = new Rotorize.calmenex.rotorize.context.Istruction2(screen, "Istruction2");
            Rotorize.calmenex.rotorize.context.Istruction3 sc12 = new Rotorize.calmenex.rotorize.context.Istruction3(screen, "Istruction3");
            Rotorize.calmenex.rotorize.context.Istruction4 sc13 = new Rotorize.calmenex.rotorize.context.Istruction4(screen, "Istruction4");
            Rotorize.calmenex.rotorize.context.Istruction5 sc14 = new Rotorize.calmenex.rotorize.context.Istruction5(screen, "Istruction5");
            Rotorize.calmenex.rotorize.context.Istruction6 sc15 = new Rotorize.calmenex.rotorize.context.Istruction6(screen, "Istruction6");
        }
    }
}
