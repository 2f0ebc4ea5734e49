using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Kinect version of G1, G2 and G4: the jobs from the start command, then the rules they rest on.
    /// </summary>
    [Collection("Game")]
    public class KinectHandGamesTests
    {
        static string F(string format, params object[] values) => string.Format(CultureInfo.InvariantCulture, format, values);

        /// <summary>The right arm pointing the cursor at pixel P, as in KinectMenuTests.</summary>
        static string[] Aim(Vector2 p)
        {
            float dx = -0.1f + 0.7f * p.x / 1920, dy = -0.6f + 0.6f * p.y / 1080, dz = -(float)Math.Sqrt(1 - dx * dx - dy * dy);
            string wrist = F("{0} {1} {2}", 0.2f + 0.5f * dx, 0.45f + 0.5f * dy, 2 + 0.5f * dz);
            return new[] { "joint ShoulderRight 0.2 0.45 2", "joint ElbowRight 0.2 0.45 2", "joint WristRight " + wrist, "joint HandRight " + wrist };
        }

        static void AimAt(TestGame game, Match at, string wait = "wait 0.8")
        {
            game.Run(Aim(new Vector2(float.Parse(at.Groups[1].Value), float.Parse(at.Groups[2].Value))));
            game.Run(wait);
        }

        /// <summary>Standing: the left ankle 1.2 m below its hip, the right one 1.25 m.</summary>
        static readonly string[] Legs = { "joint HipRight 0.1 0 2", "joint HipLeft -0.1 0 2", "joint KneeLeft -0.1 -0.6 2", "joint AnkleLeft -0.1 -1.2 2",
            "joint KneeRight 0.1 -0.625 2", "joint AnkleRight 0.1 -1.25 2" };

        /// <summary>A metre-long leg lifted, its ankle RATIO below the hip over the leg's length (bent below 0.88, straight 1).</summary>
        static string[] Lift(float ratio, string side = "Right")
        {
            float z = (float)Math.Sqrt(0.25 - ratio * ratio / 4), x = side == "Right" ? 0.1f : -0.1f;
            return new[] { F("joint Knee{0} {1} {2} {3}", side, x, -ratio / 2, 2 - z), F("joint Ankle{0} {1} {2} 2", side, x, -ratio), "wait 0.1" };
        }

        static void Until(TestGame game, Func<bool> done, string what)
        {
            for (int i = 0; i < 200 && !done(); i++) game.Run("wait 0.25");
            Assert.True(done(), what);
        }

        static Match Shown(TestGame game, string pattern) => Regex.Match(game.Show(), pattern);

        /// <summary>With --kinect, the right hand chosen: a new player who has played levels 0 and 1 of game N opens LEVEL.</summary>
        static TestGame Open(int n, string level)
        {
            var game = new TestGame();
            GameHost.Start(game.DataDir, true, "SCN_Menu");
            game.Run("joint SpineBase 0 0 2", "joint SpineShoulder 0 0.5 2", "joint Head 0 0.7 2", "joint WristLeft -0.2 0 2", "joint WristRight 0.3 0.95 2", "wait 1.1");
            game.Run(Aim(new Vector2(200, 200)));
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0");
            for (int done = 0; done < 2; done++)
                UserController.Current.Games[n - 1].Performances.Add(new PerformanceData { Game = n - 1, Level = done, Performance = 0.9f, Stars = 3 });
            game.Run("click Play", "click Game " + n, "click " + level, "wait 5.5");
            return game;
        }

        [Fact]
        public void G1ClosingTheHandStartsAStrokeAtTheCursorAndOpeningItRecognisesTheGesture()
        {
            // The level-0 tutorial's centre step takes the hand, and Escape at its drawing step ends it.
            using var game = Open(1, "Level 1");
            game.Run("key Escape", "wait 1", "click PopUp No");
            Until(game, () => game.Show().Contains("Dialogue Text: Leve a mão ao centro da tela."), "the centre step");
            game.Run(Aim(new Vector2(960, 540)));
            Until(game, () => game.Show().Contains("Dialogue Text: Feche a mão, desenhe uma linha e abra a mão."), "the drawing step");
            game.Run("wait 1", "key Escape", "wait 0.5");
            Assert.Contains("text Counter Text", game.Show());

            Until(game, () => Shown(game, @"SGH#\d+: [^\n]*?(\w+) now").Success, "a trash");
            string gesture = Shown(game, @"SGH#\d+: [^\n]*?(\w+) now").Groups[1].Value, row = Shown(game, @"SGH#\d+: [^\n]*").Value;
            int[] xy = gesture == "Linha" ? new[] { 600, 500, 1300, 500 } : gesture == "V" ? new[] { 600, 700, 750, 400, 900, 700 }
                : gesture == "Z" ? new[] { 600, 700, 900, 700, 700, 400, 900, 400 }
                : Enumerable.Range(0, 26).Select(j => (int)(j % 2 == 0 ? 960 + 200 * Math.Sin(j / 2 * Math.PI / 6) : 540 + 200 * Math.Cos(j / 2 * Math.PI / 6))).ToArray();
            Vector2[] path = Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToArray();
            void Trace(Vector2[] points)
            {
                for (int i = 1; i < points.Length; i++)
                    for (int s = 1, steps = (int)Math.Ceiling(Vector2.Distance(points[i], points[i - 1]) / 50); s <= steps; s++)
                        game.Run(Aim(Vector2.Lerp(points[i - 1], points[i], (float)s / steps)).Skip(2).Append("wait 0.03").ToArray());
                game.Run("wait 0.5");
            }

            // The open hand moves: nothing is drawn.
            Trace(new[] { new Vector2(300, 300), new Vector2(900, 300) });
            Assert.DoesNotContain("SFX_G1_Drawing", game.Show());
            Assert.Contains(row, game.Show());

            // Both holders stand where the main camera sees the cursor, the right one carrying the chosen hand.
            game.Run(Aim(path[0]));
            game.Run("wait 1.5");
            FollowKinectHand follower = game.Find<AssoreamentoRaycaster>().follower;
            foreach (Transform holder in new[] { follower.holderRightHand, follower.holderLeftHand })
                Assert.True(Vector2.Distance(Camera.main.WorldToScreenPoint(holder.position), path[0]) < 3, "holder at " + holder.position);
            Assert.True(Vector2.Distance(follower.MousePositionScreen, path[0]) < 3);
            Assert.Equal("Right Hand", follower.holderRightHand.GetChild(0).name);
            Assert.Matches(@"text Hand View: right hand at \d+ \d+, open\n", game.Show());
            game.Run("hand Right Closed");
            Assert.Matches(@"right hand at \d+ \d+, closed", game.Show());
            var start = (Vector2)typeof(GesturesHolder).GetField("_prevMP", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(game.Find<G1AssoreamentoController>().GetComponentInChildren<GesturesHolder>());
            Assert.True(Vector2.Distance(start, path[0]) < 5, "the stroke starts at " + start);
            Trace(path);
            game.Run("hand Right Open", "wait 0.1");
            Assert.Contains("SFX_G1_Success", game.Show());
            Assert.DoesNotContain("SFX_G1_Error", game.Show());
            Assert.DoesNotContain(row, game.Show());
        }

        [Fact]
        public void G2HoldingTheHandOverACrackClosesItAndAfterAWaveLegStretchesHealTheWater()
        {
            using var game = Open(2, "Level 3");
            game.Run(Legs);
            var g = game.Find<G2DepoQuiController>();
            Until(game, () => Shown(game, @"text (Objeto Holder \d+): crack").Success, "a crack");
            string holder = Shown(game, @"text (Objeto Holder \d+): crack").Groups[1].Value;
            Match at = Shown(game, "button " + holder + @" at (\d+) (\d+)");
            AimAt(game, at, "wait 1.5");
            int health = int.Parse(Shown(game, holder + @": crack, health (\d+)%").Groups[1].Value);
            Assert.InRange(health, 20, 85);

            // Off the crack it stays as it is.
            game.Run(Aim(new Vector2(100, 100)));
            game.Run("wait 1");
            Assert.InRange(int.Parse(Shown(game, holder + @": crack, health (\d+)%").Groups[1].Value), health - 5, health);

            // Held on each crack of the wave until it closes, the pause between waves comes.
            while (!g.GetComponentInChildren<DepoQuiFootHeal>().enabled)
            {
                Match crack = Shown(game, @"text (Objeto Holder \d+): crack");
                if (!crack.Success) { game.Run("wait 0.25"); continue; }
                AimAt(game, Shown(game, "button " + crack.Groups[1].Value + @" at (\d+) (\d+)"));
                Until(game, () => !game.Show().Contains(crack.Groups[1].Value + ": crack"), "the crack closed");
            }

            // The water, hurt by the cracks left open, heals by each stretch after a bend; not by a leg held straight.
            float before = g.GetHealth;
            Assert.True(before < 1);
            game.Run(Lift(1));
            Assert.Equal(before, g.GetHealth, 3);
            game.Run(Lift(0.7f).Concat(Lift(1)).ToArray());
            Assert.Equal(before + 0.02f, g.GetHealth, 3);
            game.Run(Lift(0.99f));
            Assert.Equal(before + 0.02f, g.GetHealth, 3);
        }

        /// <summary>The level-2 board, the hand on its first turnable pipe of type LOWEST or after.</summary>
        static SisTratPipeHolder OnAPipe(TestGame game, PipeType lowest = PipeType.Horizontal)
        {
            Until(game, () => game.Show().Contains("text [Last] Pipe 1000"), "a board");
            game.Run("wait 0.6");
            SisTratPipeHolder pipe = UnityEngine.Object.FindObjectsOfType<SisTratPipeHolder>().First(x => x.ID < 999 && x.type >= lowest && x.type < PipeType.Bombeamento);
            AimAt(game, Shown(game, "text Pipe " + pipe.ID + @": [^\n]*at (\d+) (\d+)"));
            Assert.Matches("text Pipe " + pipe.ID + ": [^\n]*, hovered\n", game.Show());
            return pipe;
        }

        [Fact]
        public void G4AClosedHandHeldOnAPipeForASecondSelectsItAndALegBendAndStretchTurnsIt()
        {
            using var game = Open(4, "Level 3");
            SisTratPipeHolder pipe = OnAPipe(game);
            PipeType before = pipe.type;
            game.Run("hand Right Closed", "wait 1.1");
            Assert.Matches("text Pipe " + pipe.ID + ": [^\n]*, selected\n", game.Show());
            game.Run(Legs);
            game.Run(Lift(0.7f).Concat(Lift(1)).ToArray());
            Assert.NotEqual(before, pipe.type);
        }

        [Fact]
        public void APipeTurnsOnceForEachStretchAfterAFullBendTheWayOfTheLiftedLegWhileTheHandStaysClosed()
        {
            using var game = Open(4, "Level 3");
            SisTratPipeHolder pipe = OnAPipe(game, PipeType.Vertical + 1);
            // Closed, opened and closed again short of a second each: not selected.
            game.Run("hand Right Closed", "wait 0.6", "hand Right Open", "hand Right Closed", "wait 0.6");
            Assert.DoesNotContain("selected", game.Show());
            game.Run("wait 0.5", "wait 0.6");
            game.Run(Legs);

            PipeType type = pipe.type;
            game.Run(Lift(1).Concat(Lift(0.9f)).Concat(Lift(1)).ToArray());
            Assert.Equal(type, pipe.type);

            // Right leg: one way; held straight, no more. Left leg (the right one down): the other way.
            game.Run(Lift(0.7f).Concat(Lift(1)).Append("wait 0.6").ToArray());
            PipeType turned = pipe.type;
            Assert.NotEqual(type, turned);
            game.Run(Lift(0.99f).Append("wait 0.6").ToArray());
            Assert.Equal(turned, pipe.type);
            game.Run("joint AnkleRight 0.1 -1.25 2", "joint KneeRight 0.1 -0.625 2");
            game.Run(Lift(0.7f, "Left").Concat(Lift(1, "Left")).Append("wait 0.6").ToArray());
            Assert.Equal(type, pipe.type);

            // Opening the hand ends the selection: a stretch turns nothing.
            game.Run("hand Right Open", "wait 0.1");
            Assert.Matches("text Pipe " + pipe.ID + ": [^\n]*, hovered\n", game.Show());
            game.Run(Lift(0.7f, "Left").Concat(Lift(1, "Left")).ToArray());
            Assert.Equal(type, pipe.type);
        }
    }
}
