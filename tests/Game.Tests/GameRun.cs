/*
 * Runs the whole game in the test process with the script lines as standard input and returns what
 * it printed. Play resets the statics that would otherwise carry over from an earlier run, swaps
 * both console streams, runs a VGameManager to its end and restores the streams even if the game
 * throws. Frames picks the frame lines out of the output, and Field and SetField reach the game's
 * private instance fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using calmenex.rotorize.handler;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using normeNia.xna.calmenex.normenia.managers;
using Rotorize.calmenex.rotorize.context;

namespace Game.Tests
{
    // Starts the game as the program does, with the given input lines as standard input, and returns what it wrote.
    public class GameRun
    {
        public string Output;
        /// <summary>
        /// Script text still unread when the game stopped; ReadToEnd gives an empty string if every
        /// line was read.
        /// </summary>
        public string Unread;

        // Waits out the studio logo and presses Start on the title menu.
        public static readonly string[] ToMenu = { "wait 600", "One Start", "wait 30" };

        public static GameRun Play(params string[] lines) { return Play(lines, null); }

        // eachFrame, when given, sees the game's screen after each frame's update.
        public static GameRun Play(string[] lines, Action<VGameScreen> eachFrame)
        {
            // These statics outlive a run, so each run starts with pad One in control, music and
            // effects on, a 5 x 5 board and trial mode.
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
            try
            {
                VGameManager manager = new VGameManager(new GameHandler());
                // The probe is added before Run, so the framework updates it every frame along
                // with the game's other components.
                if (eachFrame != null) manager.Components.Add(new Probe(manager, eachFrame));
                manager.setScreenTo720p();
                manager.Run();
            }
            finally { Console.SetOut(oldOut); Console.SetIn(oldIn); }
            return new GameRun { Output = output.ToString(), Unread = input.ReadToEnd() };
        }

        private class Probe : GameComponent
        {
            private readonly Action<VGameScreen> _eachFrame;
            private readonly VGameScreen _screen;

            public Probe(VGameManager manager, Action<VGameScreen> eachFrame) : base(manager)
            {
                _eachFrame = eachFrame;
                // The screen is fetched once here, so the probe keeps whatever object the manager
                // held at construction.
                _screen = Field<VGameScreen>(manager, "_gameScreen");
            }

            public override void Update(GameTime gameTime) { _eachFrame(_screen); }
        }

        // Reads a private field of the game's own objects.
        public static T Field<T>(object owner, string name)
        {
            // GetField finds only fields declared on the runtime class, not private ones of a base
            // class; a wrong name gives null and then a NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void SetField(object owner, string name, object value)
        {
            owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);
        }

        public static string[] Then(string[] first, params string[] lines) { return first.Concat(lines).ToArray(); }

        public string[] Frames { get { return Output.Split('\n').Where(l => l.StartsWith("frame ")).ToArray(); } }

        /// <summary>
        /// Last throws when no frame line was printed.
        /// </summary>
        public string LastFrame { get { return Frames.Last(); } }
    }
}
