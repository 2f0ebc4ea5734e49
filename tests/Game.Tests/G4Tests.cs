/*
 * Plays the G4 pipe puzzle through the TestGame harness. Level tests open a level from the menu,
 * turn pipes with click commands, and check health, stages, score, the save file and stars. Rule
 * tests work the pipe holders, the path finder and SystemCompleted directly. Private state, such
 * as the pipe list, the fixed entry and exit pipes, levelStage and the score's remainPercentage,
 * is read through Get. Board waits for a laid-out board, Route searches it for a path the way a
 * player would, and Solve clicks each pipe on that path until it faces the right sides, so the
 * three are used in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using V_Lib;
using Xunit;
using IOPath = System.IO.Path;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// G4 Sistema de Tratamento: the pipe puzzle's jobs from the start command, then the rules they rest on.
    /// </summary>
    [Collection("Game")]
    public class G4Tests
    {
        /// <summary>
        /// Pipes are listed by ID row by row, so with c columns pipe id sits at row id / c and
        /// column id % c.
        /// </summary>
        static List<SisTratPipeHolder> Pipes(G4SistTratamentoController game) => Get<List<SisTratPipeHolder>>(game, "_pipesList");
        /// <summary>
        /// The fixed entry and exit pipes are held apart from _pipesList.
        /// </summary>
        static SisTratPipeHolder Entry(G4SistTratamentoController game) => Get<SisTratPipeHolder>(game, "_fixedFirstPipe");
        static SisTratPipeHolder Exit(G4SistTratamentoController game) => Get<SisTratPipeHolder>(game, "_fixedLastPipe");

        static TestGame Open(string level, params int[] played) => OpenLevel(4, level, played);

        /// <summary>
        /// Waits for a board whose pipes have been laid out; returns the controller.
        /// </summary>
        static G4SistTratamentoController Board(TestGame game)
        {
            // Waits until a controller exists with pipes and an exit. The Unity bool test on g
            // treats a destroyed controller as absent, which matters after a restart.
            Until(game, () => game.Find<G4SistTratamentoController>() is var g && g && Pipes(g)?.Count > 0 && Exit(g), "a board");
            // Waits 0.6 more, the same pause that follows each pipe click, then fetches the
            // controller afresh.
            game.Run("wait 0.6");
            return game.Find<G4SistTratamentoController>();
        }

        /// <summary>
        /// Side numbers match Route: 0 top, 1 right, 2 bottom, 3 left.
        /// </summary>
        static bool Open(SisTratPipeHolder pipe, int side) =>
            side == 0 ? pipe.ConnectedToTop : side == 1 ? pipe.ConnectedToRight : side == 2 ? pipe.ConnectedToBottom : pipe.ConnectedToLeft;

        /// <summary>
        /// A route as a player finds it: into pipe 0 from above, out of the last column's top pipe upwards,
        /// through every station, each pipe keeping its shape. Sides: 0 up, 1 right, 2 down, 3 left.
        /// </summary>
        static List<(int id, int from, int to)> Route(G4SistTratamentoController game)
        {
            List<SisTratPipeHolder> pipes = Pipes(game);
            int c = game.Collums;
            var route = new List<(int id, int from, int to)>();
            // Depth-first search with backtracking. route holds the current path as (pipe, side
            // in, side out), and Walk returns true as soon as the path ends on a valid exit.
            bool Walk(int id, int from)
            {
                PipeType type = pipes[id].type;
                for (int to = 0; to < 4; to++)
                {
                    // Types up to Vertical are straight and let water out only opposite where it
                    // came in. Corner types must turn, so for them the opposite side is skipped.
                    // Stations from Bombeamento on may leave by any other side.
                    bool straight = type <= PipeType.Vertical, station = type >= PipeType.Bombeamento;
                    if (to == from || (straight ? to != (from + 2) % 4 : !station && to == (from + 2) % 4)) continue;
                    route.Add((id, from, to));
                    // Pipe c - 1 is the top right corner and always ends the walk. It counts only
                    // when leaving upwards with every station on the route; otherwise that side is
                    // dropped.
                    if (id == c - 1)
                    {
                        if (to == 0 && pipes.Where(x => x.type >= PipeType.Bombeamento).All(x => route.Any(r => r.id == x.ID))) return true;
                    }
                    else
                    {
                        // Finds the neighbour on side to, or -1 if it lies off the grid. With c =
                        // 3, pipe 4 leads up to 1, down to 7, left to 3 and right to 5.
                        int next = to == 0 ? (id >= c ? id - c : -1) : to == 2 ? (id + c < pipes.Count ? id + c : -1)
                            : to == 3 ? (id % c > 0 ? id - 1 : -1) : (id % c < c - 1 ? id + 1 : -1);
                        // next > 0 also keeps the walk out of pipe 0, and a pipe already on the
                        // route is never entered twice. The neighbour is entered from the side
                        // facing back, (to + 2) % 4.
                        if (next > 0 && route.All(r => r.id != next) && Walk(next, (to + 2) % 4)) return true;
                    }
                    // Undoes this step before trying the pipe's next side.
                    route.RemoveAt(route.Count - 1);
                }
                return false;
            }
            // Water enters pipe 0 from the top.
            Assert.True(Walk(0, 0), "a route");
            return route;
        }

        /// <summary>
        /// Turns every pipe of a route, in order, by clicking it until it faces the way the route goes.
        /// </summary>
        static void Solve(TestGame game)
        {
            G4SistTratamentoController g = game.Find<G4SistTratamentoController>();
            foreach (var (id, from, to) in Route(g))
            {
                // The route's out side must be open. An ordinary pipe must also be open on its in
                // side, while a station counts once it is connected, since its arrow points one
                // way only after water reaches it.
                bool Faces(SisTratPipeHolder x) => Open(x, to) && (x.type >= PipeType.Bombeamento ? x.IsConnected : Open(x, from));
                // Clicks up to four times, one quarter turn each with 0.6 after it, and fails if
                // the pipe still faces the wrong way.
                for (int i = 0; i < 4 && !Faces(Pipes(g)[id]); i++) game.Run("click Pipe " + id, "wait 0.6");
                Assert.True(Faces(Pipes(g)[id]), "pipe " + id);
            }
        }

        [Fact]
        public void Level2CountsDownThenThreeJoinedBoardsWinWithScoreStarsAndTheSavedResult()
        {
            using var game = Open("Level 3", 0, 1);
            // Level 3 opens with a countdown from 3, and the board prints each pipe with its row
            // and column.
            Assert.Contains("text Counter Text: 3", game.Show());
            G4SistTratamentoController g = Board(game);
            Assert.Contains("text Pipe 0: row 0 col 0, ", game.Show());

            // Clicking an ordinary pipe turns it, which shows as a new type name because each turn
            // is a different shape.
            SisTratPipeHolder pipe = Pipes(g).First(x => x.type < PipeType.Bombeamento);
            PipeType before = pipe.type;
            game.Run("click Pipe " + pipe.ID, "wait 0.6");
            Assert.NotEqual(before, pipe.type);

            // Solves the first two boards, waiting each time for levelStage to advance and for a
            // new board with an exit.
            for (int stage = 1; stage <= 2; stage++)
            {
                Solve(game);
                Until(game, () => Get<int>(g, "levelStage") == stage && Pipes(g).Count > 0 && Exit(g), "stage " + stage);
                game.Run("wait 0.6");
            }
            // The last board's water counts in the score as the first two did.
            float twoStages = Get<float>(g.score, "remainPercentage");
            Solve(game);
            UntilShown(game, "text Dialogue Text: A cidade inteira recebe água tratada!");
            Assert.NotEqual(twoStages, Get<float>(g.score, "remainPercentage"));
            UntilShown(game, "text Victory Score");
            Assert.Contains("text Victory Score: " + g.score.Score, game.Show());
            // A full run earns three stars, and as the last level it offers no Next button.
            Assert.Equal(3, g.score.Stars);
            Assert.DoesNotContain("button Victory Next", game.Show());

            // Save slot 0 holds level index 2 and the shown score, and back in the menu every star
            // of that level is lit.
            string save = File.ReadAllText(game.SavePath(0));
            Assert.Contains("<Level>2</Level>", save);
            Assert.Contains("<Score>" + g.score.Score + "</Score>", save);
            game.Run("click Victory Menu", "wait 5.5");
            Assert.Contains("button Free Level", game.Show());
            Assert.All(game.Find<MenuScreenLevelSelection>().btLevel[2].btn.Stars, x => Assert.Equal("TEX_Menu_Icone_Estrela_2", x.sprite.name));
        }

        [Fact]
        public void WaterMeetingAnUnjoinedPipeCostsHealthAndANewBoardUntilGameOver()
        {
            using var game = Open("Level 1");
            UntilShown(game, "button PopUp Yes");
            // Yes skips the level 0 tutorial. Nothing is turned, so the water reaches a pipe that
            // is not joined.
            game.Run("click PopUp Yes", "wait 0.5");
            Assert.Contains("text Counter Text: 3", game.Show());
            G4SistTratamentoController g = Board(game);
            SisTratPipeHolder first = Pipes(g)[0];

            // A failed board costs a quarter of the health and turns at least one pipe red,
            // possibly the entry. A second later the shown health follows, and a new board
            // replaces the old one while the stage stays 0.
            Until(game, () => g.GetHealth < 1, "a failed stage", "0.1");
            Assert.Equal(0.75f, g.GetHealth);
            Assert.Contains(Pipes(g).Append(Entry(g)), x => x.imgArt.color == Color.red);
            game.Run("wait 1");
            Assert.Contains("text Health: 75%", game.Show());
            Assert.NotSame(first, Pipes(g)[0]);
            Assert.Equal(0, Get<int>(g, "levelStage"));

            // Failed boards repeat until health is 0, the game over screen appears and the
            // controller's object is switched off.
            UntilShown(game, "text Game Over Title: Fim de jogo");
            Assert.Equal(0, g.GetHealth);
            Assert.False(g.gameObject.activeSelf);
        }

        [Fact]
        public void NaoPlaysTheLevel0TutorialToTheCountdownAndLevel1HasItsOwn()
        {
            using var game = Open("Level 1");
            UntilShown(game, "text PopUp Message: Você deseja pular o tutorial?");
            game.Run("click PopUp No");
            // Each step pairs a dialogue line with the pipe IDs to click while it is shown. The
            // empty string of the last step splits into no clicks because of RemoveEmptyEntries.
            var steps = new[]
            {
                ("Toque em um cano para girá-lo.", "0"), ("Gire o cano de baixo até a água chegar ao bombeamento.", "3"),
                ("Gire a seta do bombeamento e o cano ao lado.", "6 7"), ("Leve a água pela decantação até a cloração.", "8 5"),
                ("Gire a cloração para a saída.", "2 2"), ("Agora resolva um sistema novo!", "")
            };
            foreach (var (text, clicks) in steps)
            {
                UntilShown(game, "text Dialogue Text: " + text);
                game.Run("wait 0.6");
                foreach (string id in clicks.Split(' ', StringSplitOptions.RemoveEmptyEntries)) game.Run("click Pipe " + id, "wait 0.6");
            }
            Assert.Contains("text Pipe 0: row 0 col 0, ", game.Show());
            // The tutorial ends on a fresh board, which is solved as in play, and then the
            // countdown shows.
            Solve(game);
            UntilShown(game, "text Counter Text");

            // After five seconds, F2 followed by a 5.5 wait leads to the Level 1 tutorial offer.
            game.Run("wait 5", "key F2", "wait 5.5");
            UntilShown(game, "button PopUp No");
            game.Run("click PopUp No");
            UntilShown(game, "text Dialogue Text: Estas são as etapas do tratamento.");
            // The exit is pipe 1000: upright, open up and down, and shown at 99% water during this
            // tutorial.
            Assert.Contains("text [Last] Pipe 1000: exit, Vertical, opens up down, water 99%", game.Show());
            steps = new[] { ("Gire as setas até o reservatório.", "0 1 1 2 2"), ("Agora até a distribuição.", "3 3"), ("Por fim, ligue as residências.", "4") };
            foreach (var (text, clicks) in steps)
            {
                UntilShown(game, "text Dialogue Text: " + text);
                game.Run("wait 0.6");
                // Every step here has clicks, so a plain split is enough.
                foreach (string id in clicks.Split(' ')) game.Run("click Pipe " + id, "wait 0.6");
            }
            UntilShown(game, "text Counter Text");
        }

        [Fact]
        public void TheFreeLevelRepeatsItsStageUntilGameOverAndRecordsTheRun()
        {
            using var game = Open("Free Level", 0, 1, 2);
            G4SistTratamentoController g = Board(game);
            Solve(game);
            // Solving the free level's board brings a new board whose exit is not yet connected,
            // with the stage still 0 and the solved board's water already counted.
            Until(game, () => Pipes(g).Count > 0 && Exit(g) && !Exit(g).IsConnected, "a new board");
            Assert.Equal(0, Get<int>(g, "levelStage"));
            Assert.NotEqual(0f, Get<float>(g.score, "remainPercentage"));

            // Play then goes on without input until game over, which shows the score and offers no
            // Next; the save records the free level as index 3.
            UntilShown(game, "text Game Over Title: Muito Bem!");
            Assert.Contains("text Game Over Score: " + g.score.Score, game.Show());
            Assert.DoesNotContain("button Game Over Next", game.Show());
            Assert.Contains("<Level>3</Level>", File.ReadAllText(game.SavePath(0)));
        }

        [Fact]
        public void PauseButtonAndEscapeOpenThePauseMenuThatContinuesRestartsAndLeaves()
        {
            using var game = Open("Level 3", 0, 1);
            G4SistTratamentoController g = Board(game);
            game.Run("click Pause");
            Assert.Contains("button Pause Continue", game.Show());
            // While paused, the entry pipe's water fill stays where it was.
            float water = Entry(g).imgToFill.fillAmount;
            game.Run("wait 2");
            Assert.Equal(water, Entry(g).imgToFill.fillAmount);

            game.Run("click Pause Continue", "wait 1");
            Assert.DoesNotContain("button Pause Continue", game.Show());
            // After Continue the fill rises again, and Escape toggles the pause on and off.
            Assert.True(Entry(g).imgToFill.fillAmount > water);
            game.Run("key Escape");
            Assert.True(TimeController.GamePaused);
            Assert.Contains("button Pause Continue", game.Show());
            game.Run("key Escape");
            Assert.False(TimeController.GamePaused);

            game.Run("click Pause", "click Pause Restart");
            // Restart gives a new controller with a new board and leaves the game unpaused.
            G4SistTratamentoController again = Board(game);
            Assert.NotSame(g, again);
            Assert.False(TimeController.GamePaused);

            game.Run("click Pause", "click Pause Menu Button", "wait 5.5");
            Assert.Contains("scene SCN_Menu", game.Show());
        }

        [Fact]
        public void CalculateStepsWritesRouteFilesThatGetPathReadsBack()
        {
            using var game = new TestGame("SCN_G4_SistemaDeTratamento");
            // Points Application.dataPath at the test data folder, so the route files are written
            // there.
            Application.dataPath = game.DataDir;
            var finder = game.Find<SisTratPathFinder>();
            // Uses a 4 by 4 grid; the search runs until computing goes false, which Until polls
            // for.
            finder.collums = finder.lines = finder.maxCollums = finder.maxLines = 4;
            finder.CalculateSteps();
            Until(game, () => !finder.computing, "the search");

            string folder = IOPath.Combine(game.DataDir, "Resources", "Data", "G4 - Sistema de Tratamento", "PrecomputedData");
            // Two files come out. GetPath(4, 4, 15, 5) reads entry 5 of C4L4S15, matching the
            // columns, the lines and the number in the file name, and that file holds 8 routes.
            Assert.Equal(new[] { "DataLevel_C4L4S13.xml", "DataLevel_C4L4S15.xml" }, Directory.GetFiles(folder).Select(IOPath.GetFileName).OrderBy(x => x));
            List<Path> written = File.ReadAllText(IOPath.Combine(folder, "DataLevel_C4L4S15.xml")).XmlDeserialize<List<Path>>();
            Assert.Equal(8, written.Count);
            Assert.Equal(written[5].stepsRegister, finder.GetPath(4, 4, 15, 5).stepsRegister);
        }

        [Fact]
        public void PipesTurnThroughTheirShapesAndStationArrowsTurnOnceWaterReachesThem()
        {
            using var game = Open("Level 3", 0, 1);
            SisTratPipeHolder pipe = Pipes(Board(game)).Last();
            // Lists the open sides as URDL letters, with a dot for each closed side.
            string Sides() => string.Concat(Enumerable.Range(0, 4).Select(s => Open(pipe, s) ? "URDL"[s] : '.'));

            // Each forward turn moves every open side a quarter counterclockwise, right going up
            // and bottom going right, and four turns come back to BottomToRight. A backward turn
            // goes the other way, and Horizontal turns to Vertical.
            pipe.Init(PipeType.BottomToRight);
            var turns = new List<string> { pipe.type + " " + Sides() };
            for (int i = 0; i < 4; i++) { pipe.SpinPipe(true, true); turns.Add(pipe.type + " " + Sides()); }
            pipe.SpinPipe(false, true);
            turns.Add(pipe.type + " " + Sides());
            pipe.Init(PipeType.Horizontal);
            pipe.SpinPipe(true, true);
            turns.Add(pipe.type + " " + Sides());
            Assert.Equal(new[] { "BottomToRight .RD.", "TopToRight UR..", "TopToLeft U..L", "BottomToLeft ..DL", "BottomToRight .RD.",
                "BottomToLeft ..DL", "Vertical U.D." }, turns);

            // Before water reaches it, a station is open on all four sides, and TrySpin leaves it
            // that way.
            pipe.Init(PipeType.Cloracao);
            pipe.TrySpin(true);
            Assert.Equal("URDL", Sides());
            // Connected from the pipe to its left, the station shows a single arrow, first
            // pointing left; each forward turn then steps it up, right, down and back to left.
            pipe.SetConnection(true, pipe.ID - 1);
            var arrows = new List<string> { Sides() };
            for (int i = 0; i < 4; i++) { pipe.SpinPipe(true, true); arrows.Add(Sides()); }
            Assert.Equal(new[] { "...L", "U...", ".R..", "..D.", "...L" }, arrows);
        }

        [Fact]
        public void ATurnedPipeJoinsTheNeighbourWhoseFacingSideIsOpenAndLetsGoWhenTurnedAway()
        {
            using var game = Open("Level 3", 0, 1);
            G4SistTratamentoController g = Board(game);
            List<SisTratPipeHolder> pipes = Pipes(g);
            int c = g.Collums;
            // Makes pipes 0, 1, c, c + 1 and 2c straight, so that one turn sets each upright.
            foreach (int id in new[] { 0, 1, c, c + 1, 2 * c }) pipes[id].Init(PipeType.Horizontal);

            // Pipe 0 upright joins pipe c below it, which is also upright, so c records 0 as where
            // its water comes from and 0 records c as where it goes. c + 1 stays unjoined because
            // pipe 1 above it stays flat.
            pipes[0].SpinPipe(true, true);
            pipes[c].SpinPipe(true, true);
            pipes[c + 1].SpinPipe(true, true);
            Assert.True(pipes[0].IsConnected);
            Assert.True(pipes[c].IsConnected);
            Assert.Equal(0, pipes[c].FromID);
            Assert.Equal(c, pipes[0].ToID);
            Assert.False(pipes[c + 1].IsConnected);

            // Turning pipe 0 flat again disconnects c as well.
            pipes[0].SpinPipe(true, true);
            Assert.False(pipes[0].IsConnected);
            Assert.False(pipes[c].IsConnected);
        }

        [Fact]
        public void ThePathFinderReadsTheShippedRoutesAndSearchesOthersStepByStep()
        {
            using var game = new TestGame("SCN_G4_SistemaDeTratamento");
            var finder = game.Find<SisTratPathFinder>();
            // GetPath(columns, lines, steps, index) returns a shipped route. On 3 by 3, route 4 of
            // six steps snakes 0, 3, 6, 7, 8, 5, 2; on 5 by 5, route 0 of four steps runs straight
            // along the top row.
            Assert.Equal(new[] { 0, 3, 6, 7, 8, 5, 2 }, finder.GetPath(3, 3, 6, 4).stepsRegister);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, finder.GetPath(5, 5, 4, 0).stepsRegister);

            // Index -1 searches instead: ten steps over eleven different cells from 0 to 4, the
            // top right corner of five columns. Each step moves one row up or down, or one column
            // along the same row.
            Path path = finder.GetPath(5, 4, 10, -1);
            Assert.Equal(10, path.stepsTaken);
            Assert.Equal(11, path.stepsRegister.Distinct().Count());
            Assert.Equal(0, path.stepsRegister[0]);
            Assert.Equal(4, path.stepsRegister[10]);
            Assert.All(path.stepsRegister.Zip(path.stepsRegister.Skip(1)), x =>
                Assert.True(Math.Abs(x.First - x.Second) == 5 || Math.Abs(x.First - x.Second) == 1 && x.First / 5 == x.Second / 5));
            Assert.Throws<Exception>(() => finder.GetPath(3, 3, 5, -1));
        }

        [Fact]
        public void AJoinedBoardScoresTheWaterNotYetUsedUnlessAStationIsLeftOut()
        {
            using var game = Open("Level 3", 0, 1);
            G4SistTratamentoController g = Board(game);
            // Pauses time so the water stays put while the test sets connections by hand.
            g.TimeManager.SetPause(true, false);
            List<SisTratPipeHolder> stations = Pipes(g).Where(x => x.type >= PipeType.Bombeamento).ToList();
            // With all stations but one connected, SystemCompleted costs a quarter of the health
            // and keeps stage 0.
            stations.ForEach(x => x.IsConnected = true);
            stations[0].IsConnected = false;
            g.SystemCompleted();
            game.Run("wait 1");
            Assert.Equal(0.75f, g.GetHealth);
            Assert.Equal(0, Get<int>(g, "levelStage"));

            g = Board(game);
            // selectedPipesID is the private list of pipe IDs on this board's route.
            List<int> route = Get<List<int>>(g, "selectedPipesID");
            Pipes(g).Where(x => x.type >= PipeType.Bombeamento).ToList().ForEach(x => x.IsConnected = true);
            // Fills of 0.5 on the entry and 0.25 on route[1] take 0.75 off route.Count + 1 full
            // pipes, and the exit's fill does not count. With 7 route pipes that leaves 7.25 of 8,
            // or 90.625 percent.
            Entry(g).SetFill(0.5f);
            Pipes(g)[route[1]].SetFill(0.25f);
            Exit(g).SetFill(1);
            g.SystemCompleted();
            game.Run("wait 1");
            float expected = (route.Count + 1 - 0.75f) * 100 / (route.Count + 1);
            Assert.Equal(expected, Get<float>(g.score, "remainPercentage"), 3);
            Assert.Equal(1, Get<int>(g, "levelStage"));
            // The score is ceil(4.2 × remaining percent × 75), and a finish value of 75 gives two
            // stars.
            g.score.Finish(75);
            Assert.Equal((int)Math.Ceiling(4.2f * expected * 75), g.score.Score);
            Assert.Equal(2, g.score.Stars);
        }
    }
}
