using System;
using System.IO;
using System.Linq;
using calmenex.rotorize.main;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Rotorize.calmenex.rotorize.context;

namespace Game.Tests
{
    // Starts the game as the program does, with the given input lines as standard input, and returns what it wrote.
    public class GameRun
    {
        public string Output;
        public string Unread;

        // Waits out the studio logo and presses Start on the title menu.
        public static readonly string[] ToMenu = { "wait 600", "One Start", "wait 30" };

        public static GameRun Play(params string[] lines)
        {
            PadResources.reset();
            PadResources.controllerPadIdx = PlayerIndex.One;
            SoundsResources.musicOn = SoundsResources.effectsOn = true;
            MatrixData.matrixDimension = 5;
            Guide.SimulateTrialMode = true;
            TextWriter oldOut = Console.Out;
            TextReader oldIn = Console.In;
            StringWriter output = new StringWriter();
            StringReader input = new StringReader(string.Join("\n", lines));
            Console.SetOut(output);
            Console.SetIn(input);
            try { new RotorizeStarter().startGame(); }
            finally { Console.SetOut(oldOut); Console.SetIn(oldIn); }
            return new GameRun { Output = output.ToString(), Unread = input.ReadToEnd() };
        }

        public static string[] Then(string[] first, params string[] lines) { return first.Concat(lines).ToArray(); }

        public string[] Frames { get { return Output.Split('\n').Where(l => l.StartsWith("frame ")).ToArray(); } }

        public string LastFrame { get { return Frames.Last(); } }
    }
}
