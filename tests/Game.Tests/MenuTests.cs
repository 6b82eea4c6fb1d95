/*
 * Drives the title menu, options, instructions, credits and difficulty screens from startup with
 * scripted pad lines. Each test checks the printed frames, the console lines and the statics the
 * game sets, such as PadResources.controllerPadIdx and MatrixData.matrixDimension. indexOf lets a
 * test walk the printed lines in order, starting each search at the previous hit.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Rotorize.calmenex.rotorize.context;
using Xunit;

namespace Game.Tests
{
    // The title menu and the screens it opens, played from the program's start.
    public class MenuTests
    {
        private const string Menu = "\"PLAY\" | \"INSTRUCTIONS\" | \"OPTIONS\" | \"CREDITS\" | \"EXIT\"";
        private const string Dim = "content/backgrounds/selectdim";

        /// <summary>
        /// Returns the first line at or after from that contains text, or -1 when none does.
        /// </summary>
        private static int indexOf(string[] lines, string text, int from = 0)
        {
            for (int i = from; i < lines.Length; i++) if (lines[i].Contains(text)) return i;
            return -1;
        }

        [Fact]
        public void StartOnAnyPadTakesControlAndTheSelectionDoesNotWrap()
        {
            // Pad Two's Start takes control from pad One, so One's DPadDown is ignored; Two's
            // DPadUp on the top row does not wrap to EXIT, and Two's A opens the difficulty screen
            // from PLAY.
            GameRun run = GameRun.Play("wait 600", "One A", "Two Start", "wait 5", "One DPadDown", "Two DPadUp", "Two A", "wait 60");
            Assert.Equal(PlayerIndex.Two, PadResources.controllerPadIdx);
            Assert.Contains(Dim, run.LastFrame);

            // Two downs and one up leave the cursor on INSTRUCTIONS, whose first page opens.
            run = GameRun.Play(GameRun.Then(GameRun.ToMenu, "One LeftThumbstickDown", "wait 2", "One LeftThumbstickDown", "One LeftThumbstickUp", "One A", "wait 60"));
            Assert.EndsWith("content/backgrounds/istr01", run.LastFrame);
        }

        [Fact]
        public void OptionsToggleEffectsAndAKeepsWhatBDrops()
        {
            // Two downs reach OPTIONS.
            string[] toOptions = { "One DPadDown", "One DPadDown", "One A", "wait 60" };
            GameRun run = GameRun.Play(GameRun.Then(GameRun.ToMenu, toOptions.Concat(new[] { "One X", "wait 2", "One A", "wait 60",
                "One A", "wait 60", "One X", "wait 2", "One B", "wait 60", "One A", "wait 60" }).ToArray()));
            string[] lines = run.Output.Split('\n');
            // X turns effects OFF and A keeps it on the way back to the menu; the menu frame must
            // follow the play main line directly.
            int off = indexOf(lines, "\"Effects OFF\"");
            Assert.True(indexOf(lines, "\"Effects ON\"") < off);
            int back = indexOf(lines, Menu, off);
            Assert.Equal("play main", lines[back - 1]);
            int again = indexOf(lines, "\"Effects OFF\"", back);
            // On reopening, OFF is shown and X prints ON on the very next line; B then drops that
            // change, so the last frame and the static flag stay OFF.
            Assert.Equal(again + 1, indexOf(lines, "\"Effects ON\"", again));
            Assert.Contains("\"Effects OFF\"", run.LastFrame);
            Assert.False(SoundsResources.effectsOn);

            TextWriter oldOut = Console.Out;
            StringWriter heard = new StringWriter();
            Console.SetOut(heard);
            // Outside any GameRun, playing an effect must print nothing while effects are off.
            try { SoundsResources.effect.play("point"); }
            finally { Console.SetOut(oldOut); }
            Assert.Equal("", heard.ToString());
        }

        [Fact]
        public void InstructionPagesTurnAndTheMusicStartsOnce()
        {
            GameRun run = GameRun.Play(GameRun.Then(GameRun.ToMenu, "One DPadDown", "One A", "wait 60",
                "One A", "wait 60", "One DPadLeft", "wait 60", "One A", "wait 60", "One DPadRight", "wait 60",
                "One A", "wait 60", "One A", "wait 60", "One A", "wait 60", "One A", "wait 60", "One B", "wait 60",
                "One B", "wait 60", "One A", "wait 60", "One A", "wait 60", "One X", "wait 60",
                "One A", "wait 60", "One B", "wait 60"));
            // Frame lines read "frame ...: text"; the text after ": " is cut to the page name by
            // dropping content/backgrounds/ (20 characters), the menu becomes "menu" and anything
            // else "?".
            string pages = string.Join(" ", run.Frames.Select(f => f.Substring(f.IndexOf(':') + 2)).Select(f => f.StartsWith("content/backgrounds/istr") ? f.Substring(20) : f.Contains("\"PLAY\"") ? "menu" : "?"));
            // The fourth A after istr03 adds no page, so A on istr06 stays there; B steps back, X
            // returns to the menu, and A reopens at istr01.
            Assert.EndsWith("menu istr01 istr02 istr01 istr02 istr03 istr04 istr05 istr06 istr05 istr04 istr05 istr06 menu istr01 menu", pages);
            Assert.Equal(2, run.Output.Split('\n').Count(l => l == "play intermedia"));
        }

        [Fact]
        public void CreditsGoBackWithB()
        {
            // Three downs reach CREDITS; the second A leaves the credits shown, and B goes back.
            GameRun run = GameRun.Play(GameRun.Then(GameRun.ToMenu, "One DPadDown", "One DPadDown", "One DPadDown", "One A", "wait 60", "One A", "wait 60", "One B", "wait 60"));
            string[] frames = run.Frames;
            Assert.EndsWith(": content/backgrounds/credits", frames[frames.Length - 2]);
            Assert.EndsWith(Menu, run.LastFrame);
        }

        [Fact]
        public void DifficultyStoresTheChosenDimensionOrGoesBack()
        {
            string[] toDim = GameRun.Then(GameRun.ToMenu, "One A", "wait 60");
            GameRun run = GameRun.Play(GameRun.Then(toDim, "One B", "wait 60"));
            Assert.EndsWith(Menu, run.LastFrame);
            // The frame before the menu must be the difficulty list with its three rows.
            Assert.Contains("\"[EASY] Matrix dimension : 5 x 5\" | \"[MEDIUM] Matrix dimension : 7 x 7\" | \"[HARD] Matrix dimension : 9 x 9\"", run.Frames[run.Frames.Length - 2]);

            // Row 0 picks MEDIUM; row 1 presses down three times and still gets HARD, so the list
            // does not wrap; row 2 picks HARD, goes to player selection and back with B, and two
            // ups then reach EASY.
            string[][] moves = { new[] { "One DPadDown" }, new[] { "One LeftThumbstickDown", "One DPadDown", "One DPadDown" },
                new[] { "One LeftThumbstickDown", "One DPadDown", "One A", "wait 60", "One B", "wait 60", "One DPadUp", "One LeftThumbstickUp" } };
            int[] chosen = new int[3];
            for (int row = 0; row < 3; row++)
            {
                run = GameRun.Play(toDim.Concat(moves[row]).Concat(new[] { "One A", "wait 60" }).ToArray());
                // matrixDimension is a static read after the run, so it holds the last dimension
                // chosen.
                chosen[row] = MatrixData.matrixDimension;
                Assert.Contains("content/backgrounds/playerselect", run.LastFrame);
            }
            Assert.Equal(new[] { 7, 9, 5 }, chosen);
        }

        [Fact]
        public void AnUnpluggedControllerHandsControlToTheFirstConnectedPad()
        {
            // Pad Two takes control and is then unplugged; control falls back to pad One, whose A
            // opens the difficulty screen.
            GameRun run = GameRun.Play("wait 600", "Two Start", "wait 5", "unplug Two", "wait 2", "One A", "wait 60");
            Assert.Equal(PlayerIndex.One, PadResources.controllerPadIdx);
            Assert.Contains(Dim, run.LastFrame);
        }
    }
}
