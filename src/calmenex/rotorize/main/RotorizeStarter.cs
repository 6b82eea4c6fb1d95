/*
 * Creates the engine manager with a new GameHandler, switches the screen to 720p before calling
 * Run, then runs it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using normeNia.xna.calmenex.normenia.managers;

namespace calmenex.rotorize.main
{
    internal class RotorizeStarter
    {
        public void startGame()
        {
            VGameManager manager = new VGameManager(new handler.GameHandler());

            manager.setScreenTo720p();
            manager.Run();
        }
    }
}
