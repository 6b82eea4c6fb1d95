/*
 * Plays whole matches from startup with scripted pad and sign-in lines. It then checks the printed
 * frames, the sounds named in the output, or the match's private fields read through
 * GameRun.Field. playMatch finds the active MatrixScreenHandler each frame and calls a setup
 * action once as a match appears. That lets a test move spheres, place or clear pickups and force
 * the rotation icon before the script's moves are read, while a second callback watches every
 * frame. Each GameRun.Play call resets the shared statics, so runs within one test don't share
 * pad, trial or dimension settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using normeNia.rotorize.block;
using normeNia.xna.calmenex.normenia.elements;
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
        /// <summary>
        /// Pad One presses A at the player selection and then Start, so a match with the first
        /// sphere is under way by the last wait; tests append their moves to this.
        /// </summary>
        private static readonly string[] ToMatch = GameRun.Then(ToPlayers, "One A", "wait 3", "One Start", "wait 60");

        /// <summary>
        /// Gives null on every screen other than a match, which is how the callbacks skip menus and
        /// result screens.
        /// </summary>
        private static MatrixScreenHandler match(VGameScreen screen) { return screen.getActiveContext() as MatrixScreenHandler; }
        private static Sphere[] spheres(MatrixScreenHandler m) { return GameRun.Field<Sphere[]>(m, "sphere"); }

        // Runs the lines and calls once with the match as soon as it has started.
        private static GameRun playMatch(string[] lines, Action<MatrixScreenHandler> atStart, Action<MatrixScreenHandler> eachFrame = null)
        {
            // Holds the last match seen, so atStart fires once per match object, in the first
            // frame it is active and before that frame's eachFrame call.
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
            // For each player-selection frame after the first, keeps the text after "playerselect
            // " (12 letters plus a space, hence 13); the sequence must equal the six expected
            // entries exactly and in order as the script joins, signs in and signs out pads.
            string slots = string.Join("\n", frames.Skip(select + 1).TakeWhile(f => f.Contains("playerselect")).Select(f => f.Substring(f.IndexOf("playerselect") + 13)));
            Assert.Equal(string.Join("\n", new[] {
                "| content/backgrounds/pressa | gamerpicture Bob | \"Bob\"",
                "| content/backgrounds/pressa",
                "| content/backgrounds/pressa | gamerpicture Carol | \"Carol\"",
                "| content/backgrounds/pressa",
                "| gamerpicture Alice | \"Alice\" | content/backgrounds/pressa",
                "| gamerpicture Alice | \"Alice\" | gamerpicture Bob | \"Bob\" | content/backgrounds/pressa" }), slots);
            // Pads Two and Three press A before their sign-in lines, and exactly two sign-in
            // prompts from the guide are expected over the run.
            Assert.Equal(2, run.Output.Split('\n').Count(l => l == "guide: sign-in asked for"));
            // The match that finally starts must show sphere02 and Bob's picture but no sphere03,
            // although pad Three signed in and out during selection.
            Assert.Contains("content/matrix/spheres/sphere02", run.LastFrame);
            Assert.DoesNotContain("content/matrix/spheres/sphere03", run.LastFrame);
            Assert.Contains("gamerpicture Bob", run.LastFrame);

            // A fresh run: B on the player selection goes back to the difficulty screen.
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
            // Take(4) stops at the title menu, so the script can open the difficulty list and pick
            // its second row, 7 x 7, instead of the 5 x 5 path of ToPlayers.
            GameRun run = playMatch(GameRun.Then(ToPlayers.Take(4).ToArray(), "One A", "wait 60", "One DPadDown", "One A", "wait 60", "One A", "wait 3", "One Start", "wait 60"), m =>
            {
                dimension = m.dimension;
                // Cloned because the board is checked after the run ends and the match may change
                // it by then; the block list is kept by reference.
                matrix = (int[,])GameRun.Field<int[,]>(m, "matrix").Clone();
                blocks = GameRun.Field<List<Block>>(m, "arrayBlock");
                sphere = spheres(m)[0];
            });
            Assert.Equal(7, dimension);
            Assert.Equal(49, blocks.Count);
            // For dimension 7, c is 3, the centre index.
            int c = dimension / 2;
            for (int x = 0; x < dimension; x++)
                for (int y = 0; y < dimension; y++)
                {
                    Block b = blocks[matrix[x, y]];
                    // Ring is the distance to the nearest edge: cell (1, 5) on 7 x 7 gives min(1,
                    // 5, 5, 1) = 1, and the expected plate texture is chosen by ring.
                    int ring = Math.Min(Math.Min(x, y), Math.Min(dimension - 1 - x, dimension - 1 - y));
                    // A hole may only sit outside the three middle rows and columns and off the
                    // outer ring; on 7 x 7 that leaves just (1, 1), (1, 5), (5, 1) and (5, 5).
                    bool mayBeHole = (x < c - 1 || x > c + 1) && (y < c - 1 || y > c + 1) && ring > 0;
                    // The centre must be hidden, any other hidden block must be an allowed hole,
                    // and each visible block must carry the very plate texture object for its
                    // ring.
                    if (x == c && y == c) Assert.False(b.visible);
                    else if (!b.visible) Assert.True(mayBeHole, "hole at " + x + "," + y);
                    else Assert.Same(Resources.plate[ring], b.block.getTexture());
                    bool cornerOrCentre = (x == c && y == c) || ((x == 0 || x == dimension - 1) && (y == 0 || y == dimension - 1));
                    // Corners, the centre and holes must hold no pickup.
                    if (cornerOrCentre || !b.visible) Assert.Null(b.elementPoint);
                }
            // The first sphere must start on the corner whose indices add up to zero.
            Assert.Equal(0, sphere.idxPosX + sphere.idxPosY);
            // The first frame showing base01 is the match's opening frame, so the clock and
            // Alice's panel must show their starting values.
            string first = run.Frames.First(f => f.Contains("base01"));
            Assert.Contains("\"02:00\"", first);
            Assert.Contains("content/matrix/panels/panel | gamerpicture Alice | \"0\" | \"20s\"", first);
        }
    
        private static Block block(MatrixScreenHandler m, int x, int y) { return m.getBlock(x, y); }

        /// <summary>
        /// Removes every pickup from the board so a test's moves score nothing and trigger no
        /// control swap, trap or bomb.
        /// </summary>
        private static void clearPickups(MatrixScreenHandler m)
        {
            foreach (Block b in GameRun.Field<List<Block>>(m, "arrayBlock")) b.elementPoint = null;
        }

        [Fact]
        public void MovesStayOnTheBoardAndReversedControlsSwapThem()
        {
            bool[] refused = null, allowed = null, plates = null;
            Sphere sphere = null;
            playMatch(GameRun.Then(ToMatch, "One DPadRight", "wait 5", "One DPadDown", "wait 5", "One LeftThumbstickLeft", "wait 100"), m =>
            {
                sphere = spheres(m)[0];
                int[,] matrix = GameRun.Field<int[,]>(m, "matrix");
                List<Block> blocks = GameRun.Field<List<Block>>(m, "arrayBlock");
                // The refused moves: off the left and top edges from (0, 0), off the right or
                // bottom edge from (4, 4) on the 5 x 5 board, and onto block (1, 1) while it is
                // hidden; the last entry checks that the failed move left the sphere at (0, 1).
                refused = new bool[5];
                refused[0] = sphere.shiftX(-1, 5, matrix, blocks);
                refused[1] = sphere.shiftY(-1, 5, matrix, blocks);
                sphere.setIndices(4, 4);
                // With ||, shiftY runs only if shiftX was refused; a wrongly allowed shiftX
                // already makes the entry true.
                refused[2] = sphere.shiftX(1, 5, matrix, blocks) || sphere.shiftY(1, 5, matrix, blocks);
                sphere.setIndices(0, 1);
                block(m, 1, 1).visible = false;
                refused[3] = sphere.shiftX(1, 5, matrix, blocks);
                block(m, 1, 1).visible = true;
                refused[4] = sphere.idxPosX != 0 || sphere.idxPosY != 1;
                allowed = new bool[2];
                // Both allowed moves step into the centre (2, 2), from (1, 2) along x and from (2,
                // 1) along y, and must update the index.
                sphere.setIndices(1, 2);
                allowed[0] = sphere.shiftX(1, 5, matrix, blocks) && sphere.idxPosX == 2;
                sphere.setIndices(2, 1);
                allowed[1] = sphere.shiftY(1, 5, matrix, blocks) && sphere.idxPosY == 2;
                // Back at (0, 0) with pickups gone and controls reversed, the scripted DPadRight
                // and DPadDown point off the board and the thumbstick left becomes a step right,
                // so the expected end is (1, 0).
                sphere.setIndices(0, 0);
                clearPickups(m);
                sphere.reversePad = true;
            }, m => { if (plates == null && sphere.positionPlateActive) plates = sphere.positionPlate.Select(p => p.isVisible()).ToArray(); });
            Assert.Equal(new[] { true, false, true, false }, plates);
            Assert.All(refused, Assert.False);
            Assert.All(allowed, Assert.True);
            Assert.Equal(1, sphere.idxPosX);
            Assert.Equal(0, sphere.idxPosY);
        }

        [Fact]
        public void TheRingsTurnAQuarterEachWayAndTheTurnEndsWithTheShownIcon()
        {
            int[][,] turned = new int[2][,];
            playMatch(ToMatch, m =>
            {
                for (int icon = 0; icon < 2; icon++)
                {
                    // Numbers each cell x * 5 + y so that a value names its starting cell, e.g. 7
                    // starts at (1, 2); the centre value 12 stays at (2, 2) in both turns.
                    int[,] matrix = new int[5, 5];
                    for (int x = 0; x < 5; x++) for (int y = 0; y < 5; y++) matrix[x, y] = x * 5 + y;
                    GameRun.SetField(m, "matrix", matrix);
                    GameRun.SetField(m, "actualRotationIcon", icon);
                    // The two calls together turn the outer and inner rings of the substituted
                    // array in place, and the local matrix is that same array, so it holds the
                    // result.
                    m.rotateMatrix(0, 5, 0);
                    m.rotateMatrix(1, 3, 0);
                    turned[icon] = matrix;
                }
            });
            for (int x = 0; x < 5; x++)
                for (int y = 0; y < 5; y++)
                {
                    // Icon 0 sends cell (x, y) to (4 - y, x): value 0 from (0, 0) ends at (4, 0),
                    // and value 4 from (0, 4) ends at (0, 0).
                    Assert.Equal(x * 5 + y, turned[0][4 - y, x]);
                    // Icon 1 turns the other way, sending (x, y) to (y, 4 - x): value 0 ends at
                    // (0, 4).
                    Assert.Equal(x * 5 + y, turned[1][y, 4 - x]);
                }

            // Each icon gets a fresh match, in which one move to the right ends the turn with that
            // icon forced.
            foreach (int icon in new[] { 0, 1, 2, 3 })
            {
                int[,] before = null;
                MatrixScreenHandler played = null;
                float gear = 0;
                GameRun run = playMatch(GameRun.Then(ToMatch, "One DPadRight", "wait 400"), m =>
                {
                    played = m;
                    clearPickups(m);
                    GameRun.SetField(m, "actualRotationIcon", icon);
                    before = (int[,])GameRun.Field<int[,]>(m, "matrix").Clone();
                }, m => gear = GameRun.Field<VTexturedSprite>(m, "gear").getBoundingBox().getRotation());
                int[,] after = GameRun.Field<int[,]>(played, "matrix");
                int sense = GameRun.Field<int>(played, "numRotation");
                // The move took the sphere to x 1, and the turn's end cleared hasMoved.
                Assert.False(spheres(played)[0].hasMoved);
                Assert.Equal(1, spheres(played)[0].idxPosX);
                // Icon 2 must leave the board, the turn sense and the gear untouched.
                if (icon == 2) { Assert.Equal(0, sense); Assert.Equal(before, after); Assert.Equal(0, gear); continue; }
                // Icons 0 and 1 fix the sense at 1 and -1, while icon 3 only has to turn one way
                // or the other.
                if (icon < 2) Assert.Equal(icon == 0 ? 1 : -1, sense);
                Assert.Equal(1, Math.Abs(sense));
                // The corner value lands where the quarter turns above put it: (4, 0) for sense 1
                // and (0, 4) for -1.
                Assert.Equal(before[0, 0], sense > 0 ? after[4, 0] : after[0, 4]);
                // The gear's final angle must be a quarter turn, π/2 radians, in the sense's
                // direction, with at most 0.05 over.
                Assert.InRange(gear * sense, Math.PI / 2, Math.PI / 2 + 0.05);
                Assert.Contains("play hydraulic_motor", run.Output);
            }
        }

        [Fact]
        public void AStopTurnWaitsForThePlayersStillInPlay()
        {
            string[] lines = { "signin One Alice", "signin Two Bob", "wait 600", "One Start", "wait 10", "One A", "wait 60", "One A", "wait 60",
                "One A", "Two A", "wait 3", "One Start", "wait 60", "Two DPadRight", "wait 120" };
            MatrixScreenHandler played = null;
            playMatch(lines, m =>
            {
                played = m;
                clearPickups(m);
                // Puts the first sphere out of play before any move and lowers the selected player
                // index with it; icon 2 keeps the board from turning.
                spheres(m)[0].gameOver = true;
                m.selectedPlayerInGame--;
                GameRun.SetField(m, "actualRotationIcon", 2);
            });
            // Pad Two's single move must finish the turn on its own: the second sphere stands at x
            // 1 with hasMoved cleared and no rotation sense set.
            Assert.Equal(1, spheres(played)[1].idxPosX);
            Assert.False(spheres(played)[1].hasMoved);
            Assert.Equal(0, GameRun.Field<int>(played, "numRotation"));
        }

        [Fact]
        public void PickupsApplyOnceWhereTheSphereStands()
        {
            List<string> seen = new List<string>();
            Sphere sphere = null;
            MatrixScreenHandler played = null;
            GameRun run = playMatch(GameRun.Then(ToMatch, "wait 200"), m =>
            {
                played = m;
                sphere = spheres(m)[0];
                Vector2 origin = GameRun.Field<Vector2>(m, "origin");
                // Stands the sphere at (1, 0) and places each pickup on that same block before
                // checking the position, so each effect applies without any move.
                sphere.setIndices(1, 0);
                block(m, 1, 0).setPoint(1, 0, 0, origin, "fruit");
                m.checkSpherePositionOnMatrix(sphere);
                // A second check on the same fruit must not score again: the points stay at 100
                // and only one play point line is printed.
                m.checkSpherePositionOnMatrix(sphere);
                seen.Add(sphere.playerPoints.getStringValue() + " " + sphere.point.getStringValue() + " " + block(m, 1, 0).elementPoint.isVisible());
                // Each new pickup replaces the one before it on the block; reversepad and
                // normalpad switch the controls and the pad icon back and forth.
                block(m, 1, 0).setPoint(Resources.reversePad, 0, 0, origin, "reversepad");
                m.checkSpherePositionOnMatrix(sphere);
                seen.Add(sphere.reversePad + " " + sphere.point.getStringValue() + " " + (sphere.padTexture.getTexture() == Resources.reversePad));
                block(m, 1, 0).setPoint(Resources.normalPad, 0, 0, origin, "normalpad");
                m.checkSpherePositionOnMatrix(sphere);
                seen.Add(sphere.reversePad + " " + sphere.point.getStringValue() + " " + (sphere.padTexture.getTexture() == Resources.normalPad));
                block(m, 1, 0).setPoint(Resources.bussola, 0, 0, origin, "rotate");
                m.checkSpherePositionOnMatrix(sphere);
                seen.Add(m.trapRotate.rotation + " " + m.trapRotate.goodVisual);
                // The bomb hides the block under the sphere and sets it falling; with one player,
                // the selected index stays 0 and the sphere is out by the end of the run.
                block(m, 1, 0).setPoint(Resources.bomb, 0, 0, origin, "bomb");
                m.checkSpherePositionOnMatrix(sphere);
                seen.Add(sphere.falling + " " + block(m, 1, 0).visible + " " + m.selectedPlayerInGame);
            });
            Assert.Equal(new[] { "100 100 False", "True reversed controls True", "False normal controls True", "True False", "True False 0" }, seen);
            Assert.Equal(1, run.Output.Split('\n').Count(l => l == "play point"));
            Assert.Contains("play rotate", run.Output);
            // After the rotate pickup, the back texture must have turned by a positive angle by
            // the end of the run.
            Assert.True(played.getGPUBuffer().getBackTexture().getBoundingBox().getRotation() > 0);
            Assert.True(sphere.gameOver);
        }
    
        // The first result screen's items after its panel.
        private static string result(GameRun run)
        {
            string frame = run.Frames.First(f => f.Contains("resultPanel"));
            // "resultPanel" is 11 letters and the separator " | " three more, so adding 14 skips
            // to the first item after the panel; First throws when no result frame was printed.
            return frame.Substring(frame.IndexOf("resultPanel") + 14);
        }

        [Fact]
        public void AnUnmovedSphereHurriesFallsAndTheMatchIsOver()
        {
            List<string> reds = new List<string>();
            bool fell = false;
            GameRun run = playMatch(GameRun.Then(ToMatch, "wait 1500"), null, m =>
            {
                Sphere sphere = spheres(m)[0];
                // Collects the countdown text whenever its colour has no green component; the
                // distinct values must run from 4s down to 0s.
                if (sphere.countdownActive && sphere.timeToMove.getColor().getColor().G == 0) reds.Add(sphere.timeToMove.getStringValue());
                // A fall counts only once the sphere has shrunk below half its scale.
                fell |= sphere.falling && sphere.sphere.getBoundingBox().getScale().X < 0.5f;
            });
            Assert.Equal(new[] { "4s", "3s", "2s", "1s", "0s" }, reds.Distinct());
            Assert.Contains(run.Frames, f => f.Contains("\"0\" | \"5s\" | ") && f.EndsWith("\"HURRY UP\""));
            Assert.True(fell);
            Assert.StartsWith("\"Game Over\"", result(run));
        }

        [Fact]
        public void TheClockRunsWhilePlayersAreInAndTimeRunsOut()
        {
            string[] lines = { "signin One Alice", "signin Two Bob", "wait 600", "One Start", "wait 10", "One A", "wait 60", "One A", "wait 60",
                "One A", "Two A", "wait 3", "One Start", "wait 100", "unplug Two", "wait 200", "plug Two", "wait 8000" };
            bool aliceFell = false, twoIn = true;
            List<string> clock = new List<string>();
            GameRun run = playMatch(lines, null, m =>
            {
                // The second sphere's elapsed time is forced to 20 in every frame, while Alice's
                // sphere is left to fall.
                spheres(m)[1].secondsElapsed = 20;
                aliceFell |= spheres(m)[0].gameOver;
                bool connected = Microsoft.Xna.Framework.Input.GamePad.GetState(PlayerIndex.Two).IsConnected;
                // The match clock text is logged at each change of pad Two's connection; the two
                // entries must be equal, so the clock stood still while the pad was unplugged.
                if (connected != twoIn) clock.Add(GameRun.Field<VStringElement>(m, "strTime").getStringValue());
                twoIn = connected;
            });
            Assert.Equal(2, clock.Count);
            Assert.Equal(clock[0], clock[1]);
            Assert.True(aliceFell);
            Assert.Contains(run.Frames, f => f.Contains("\"00:30\""));
            Assert.Equal(1, run.Output.Split('\n').Count(l => l == "play siren"));
            Assert.StartsWith("\"Time is up\"", result(run));
        }

        [Fact]
        public void TheCentreWinsAndASignOutAbandonsTheMatch()
        {
            GameRun run = playMatch(GameRun.Then(ToMatch, "One DPadRight", "wait 120"), m =>
            {
                clearPickups(m);
                Sphere sphere = spheres(m)[0];
                // Places the sphere beside the centre, setting both the indices and the drawn
                // position from block (1, 2), so the scripted DPadRight steps into (2, 2) and
                // wins.
                sphere.setIndices(1, 2);
                sphere.setPosition(block(m, 1, 2).nativeX, block(m, 1, 2).nativeY);
            });
            Assert.StartsWith("\"W I N N E R :      Alice\"", result(run));

            // A second run: pad One signing out mid-match ends it as abandoned, and Start then
            // leads back to the title menu.
            run = GameRun.Play(GameRun.Then(ToMatch, "signout One", "wait 60", "One Start", "wait 60"));
            Assert.StartsWith("\"Finished game. A challenger has abandoned the game.\"", result(run));
            Assert.Contains("play power_down", run.Output);
            Assert.Contains("\"PLAY\" | \"INSTRUCTIONS\"", run.LastFrame);
        }

        [Fact]
        public void BackPausesTheMatchAndAnUnpluggedControllerWaitsForStart()
        {
            List<string> clock = new List<string>();
            bool paused = false;
            // Back opens the pause and A after the wait closes it; a second Back followed by B
            // leaves for the title menu.
            GameRun run = playMatch(GameRun.Then(ToMatch, "One Back", "wait 200", "One A", "wait 70", "One Back", "wait 2", "One B", "wait 60"), null, m =>
            {
                bool now = GameRun.Field<VTexturedSprite>(m, "pausePanel").isVisible();
                // Logs the clock text each time the pause panel appears or disappears; the first
                // two entries bracket the pause and must be equal.
                if (now != paused) clock.Add(GameRun.Field<VStringElement>(m, "strTime").getStringValue());
                paused = now;
            });
            Assert.Contains(run.Frames, f => f.Contains("content/backgrounds/pause"));
            Assert.Equal(clock[0], clock[1]);
            Assert.Contains("\"PLAY\" | \"INSTRUCTIONS\"", run.LastFrame);

            Sphere sphere = null;
            // A new run: with pad One unplugged, its DPadRight has no effect; Start on pad Two
            // takes control, and Two's move reaches x 1.
            run = playMatch(GameRun.Then(ToMatch, "unplug One", "wait 5", "One DPadRight", "wait 5", "Two Start", "wait 5", "Two DPadRight", "wait 70"), m => sphere = spheres(m)[0]);
            string[] frames = run.Frames;
            int shown = Array.FindIndex(frames, f => f.Contains("reconnectcontroller"));
            // The reconnect screen must show up during the run and be gone by the end.
            Assert.True(shown > 0);
            Assert.DoesNotContain("reconnectcontroller", run.LastFrame);
            Assert.Equal(PlayerIndex.Two, PadResources.controllerPadIdx);
            Assert.Equal(1, sphere.idxPosX);
        }

        [Fact]
        public void TheResultCountsTrialGamesDownAndOffersToBuy()
        {
            // Three games end with the sphere never moved, each result left with Start; on the
            // last result Y asks to buy and B leaves for the title menu.
            GameRun run = GameRun.Play(GameRun.Then(ToMatch, "wait 1500", "One Start", "wait 1600", "One Start", "wait 1600", "One Start", "wait 30", "One Y", "wait 5", "One B", "wait 60"));
            // Distinct result texts that mention the remaining trial games, each trimmed to what
            // follows the panel, as result does.
            string[] trial = run.Frames.Where(f => f.Contains("you still have")).Select(f => f.Substring(f.IndexOf("resultPanel") + 14)).Distinct().ToArray();
            Assert.Equal(4, trial.Length);
            // n = 2 is checked against trial[0] and n = 1 against trial[1].
            for (int n = 2; n > 0; n--)
                Assert.Equal("\"Game Over\" | content/backgrounds/buy | \"You are playing in trial mode, you still have " + n + " games\"", trial[2 - n]);
            // With no games left the trial background is added, and after Y the live-account
            // message follows without opening the marketplace.
            Assert.Equal("\"Game Over\" | content/backgrounds/buy | content/backgrounds/trial | \"You are playing in trial mode, you still have 0 games\"", trial[2]);
            Assert.EndsWith("0 games\" | \"To buy a game, you must be a valid live account.\"", trial[3]);
            Assert.DoesNotContain("guide: marketplace", run.Output);
            Assert.Contains("\"PLAY\" | \"INSTRUCTIONS\"", run.LastFrame);
            Assert.Equal(3, run.Output.Split('\n').Count(l => l == "play air_release"));

            // A second run leaves trial mode from the first frame on, so the result has no trial
            // items and Start goes straight into a new match.
            run = GameRun.Play(GameRun.Then(ToMatch, "wait 1500", "One Start", "wait 60"), screen => Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = false);
            Assert.Equal("\"Game Over\"", result(run));
            Assert.Contains("base01", run.LastFrame);
        }
    }
}
