using normeNia.xna.calmenex.normenia.managers;
using calmenex.rotorize.context;

namespace calmenex.rotorize.main
{
#if WINDOWS || XBOX
    static class Rotorize
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            RotorizeStarter starter = new RotorizeStarter();
            starter.startGame(); 
        }
    }
#endif
}
