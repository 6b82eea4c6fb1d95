/*
 * Checks startup and a pad binding. One run goes from the logo through the Press START screen to
 * the title menu and picks EXIT. A bare Game then reads a named control bound to pad One's A
 * button, frame by frame, from scripted input.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void LogoThenTitleMenuThenExit()
        {
            // Four downs reach EXIT; its A ends the run, so the final wait line is never read.
            GameRun run = GameRun.Play("wait 600", "One Start", "One DPadDown", "One DPadDown", "One DPadDown", "One DPadDown", "One A", "wait 600");
            string[] frames = run.Frames;
            Assert.Contains(frames, f => f.EndsWith(": content/backgrounds/calmenex"));
            int menu = System.Array.FindIndex(frames, f => f.Contains("\"Press START\""));
            Assert.True(menu > 0);
            Assert.DoesNotContain("\"PLAY\"", frames[menu]);
            Assert.EndsWith("\"PLAY\" | \"INSTRUCTIONS\" | \"OPTIONS\" | \"CREDITS\" | \"EXIT\"", run.LastFrame);
            Assert.Equal("wait 600", run.Unread);
        }

        // A test game that binds pad One's A button by name and records the binding's value each frame.
        private class BindingProbe : Microsoft.Xna.Framework.Game
        {
            public XnaInput.Input Input;
            public System.Collections.Generic.List<float> Seen = new System.Collections.Generic.List<float>();

            public BindingProbe()
            {
                new GraphicsDeviceManager(this);
                Input = new XnaInput.Input(this);
                Input.AssignControl(PlayerIndex.One, "fire", Buttons.A);
            }

            protected override void Update(GameTime gameTime)
            {
                base.Update(gameTime);
                Seen.Add(Input.ControlState(PlayerIndex.One, "fire"));
            }
        }

        [Fact]
        public void NamedControlReadsThePadButton()
        {
            System.IO.TextReader oldIn = System.Console.In;
            System.Console.SetIn(new System.IO.StringReader("wait 2\nOne A\nTwo A\nunplug One\nOne A"));
            BindingProbe probe = new BindingProbe();
            try { probe.Run(); }
            finally { System.Console.SetIn(oldIn); }
            // Eight frames are recorded: only the frame after One A reads 1, pad Two's A is not
            // bound, and after One is unplugged its A reads 0.
            Assert.Equal(new float[] { 0, 0, 1, 0, 0, 0, 0, 0 }, probe.Seen);
        }
    }
}
