using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using normeNia.rotorize.block;
using normeNia.xna.calmenex.normenia.managers;
using ROTORIZE.Rotorize.sphere;
using Rotorize.calmenex.rotorize.context;
using Xunit;

namespace Game.Tests
{
    // Player selection, the match and the result screen, played from the program's start.
    public class MatchTests
    {
        // Alice signs in on pad One at the start; the lines end on the player selection for a 5 x 5 board.
        private static readonly string[] ToPlayers = { "signin One Alice", "wait 600", "One Start", "wait 10", "One A", "wait 60", "One A", "wait 60" };
        private static readonly string[] ToMatch = GameRun.Then(ToPlayers, "One A", "wait 3", "One Start", "wait 60");

        private static MatrixScreenHandler match(VGameScreen screen) { return screen.getActiveContext() as MatrixScreenHandler; }
        private static Sphere[] spheres(MatrixScreenHandler m) { return GameRun.Field<Sphere[]>(m, "sphere"); }

        // Runs the lines and calls once with the match as soon as it has started.
        private static GameRun playMatch(string[] lines, Action<MatrixScreenHandler> atStart, Action<MatrixScreenHandler> eachFrame = null)
        {
            MatrixScreenHandler started = null;
            return GameRun.Play(lines, screen =>
            {
                MatrixScreenHandler m = match(screen);
                if (m == null) return;
                if (m != started) { started = m; if (atStart != null) atStart(m); }
                if (eachFrame != null) eachFrame(m);
            });
        }

        [Fact]
        public void PlayersJoinLeaveAndStartTheMatch()
        {
            GameRun run = GameRun.Play(GameRun.Then(ToPlayers, "One Start", "wait 5", "Two A", "wait 2", "signin Two Bob", "wait 2",
                "Two B", "wait 2", "Three A", "signin Three Carol", "wait 2", "signout Three", "wait 2", "One A", "wait 2", "signin Two Bob", "One Start", "wait 60"));
            string[] frames = run.Frames;
            int select = Array.FindIndex(frames, f => f.Contains("playerselect"));
            Assert.EndsWith("playerselect | content/backgrounds/pressa", frames[select]);
            string slots = string.Join("\n", frames.Skip(select + 1).TakeWhile(f => f.Contains("playerselect")).Select(f => f.Substring(f.IndexOf("playerselect") + 13)));
            Assert.Equal(string.Join("\n", new[] {
                "| content/backgrounds/pressa | gamerpicture Bob | \"Bob\"",
                "| content/backgrounds/pressa",
                "| content/backgrounds/pressa | gamerpicture Carol | \"Carol\"",
                "| content/backgrounds/pressa",
                "| gamerpicture Alice | \"Alice\" | content/backgrounds/pressa",
                "| gamerpicture Alice | \"Alice\" | gamerpicture Bob | \"Bob\" | content/backgrounds/pressa" }), slots);
            Assert.Equal(2, run.Output.Split('\n').Count(l => l == "guide: sign-in asked for"));
            Assert.Contains("content/matrix/spheres/sphere02", run.LastFrame);
            Assert.DoesNotContain("content/matrix/spheres/sphere03", run.LastFrame);
            Assert.Contains("gamerpicture Bob", run.LastFrame);

            run = GameRun.Play(GameRun.Then(ToPlayers, "One B", "wait 60"));
            Assert.Contains("content/backgrounds/selectdim", run.LastFrame);
        }

        [Fact]
        public void TheBoardIsBuiltForTheChosenDimension()
        {
            int dimension = 0;
            int[,] matrix = null;
            List<Block> blocks = null;
            Sphere sphere = null;
            GameRun run = playMatch(GameRun.Then(ToPlayers.Take(4).ToArray(), "One A", "wait 60", "One DPadDown", "One A", "wait 60", "One A", "wait 3", "One Start", "wait 60"), m =>
            {
                dimension = m.dimension;
                matrix = (int[,])GameRun.Field<int[,]>(m, "matrix").Clone();
                blocks = GameRun.Field<List<Block>>(m, "arrayBlock");
                sphere = spheres(m)[0];
            });
            Assert.Equal(7, dimension);
            Assert.Equal(49, blocks.Count);
            int c = dimension / 2;
            for (int x = 0; x < dimension; x++)
                for (int y = 0; y < dimension; y++)
                {
                    Block b = blocks[matrix[x, y]];
                    int ring = Math.Min(Math.Min(x, y), Math.Min(dimension - 1 - x, dimension - 1 - y));
                    bool mayBeHole = (x < c - 1 || x > c + 1) && (y < c - 1 || y > c + 1) && ring > 0;
                    if (x == c && y == c) Assert.False(b.visible);
                    else if (!b.visible) Assert.True(mayBeHole, "hole at " + x + "," + y);
                    else Assert.Same(Resources.plate[ring], b.block.getTexture());
                    bool cornerOrCentre = (x == c && y == c) || ((x == 0 || x == dimension - 1) && (y == 0 || y == dimension - 1));
                    if (cornerOrCentre || !b.visible) Assert.Null(b.elementPoint);
                }
            Assert.Equal(0, sphere.idxPosX + sphere.idxPosY);
            string first = run.Frames.First(f => f.Contains("base01"));
            Assert.Contains("\"02:00\"", first);
            Assert.Contains("content/matrix/panels/panel | gamerpicture Alice | \"0\" | \"20s\"", first);
        }
    }
}
