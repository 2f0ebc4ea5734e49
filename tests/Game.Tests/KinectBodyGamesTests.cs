/*
 * Drives the full-body games through joint and hand commands sent to the host. Body builds a
 * standing skeleton from a few offsets and sends only the joints whose text changed. Until repeats
 * a step, or a half-second wait, until a condition holds. Open restarts the host with the Kinect
 * flag, creates a player, records earlier levels and seeds the random numbers before entering a
 * level. The level-2 tests then steer the avatar every tenth of a second toward the pieces they
 * find in the scene. Because Sent is static, Open has to clear it so the first Body call of each
 * game sends every joint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// G3 and G5 on the Kinect version: level 2 won with the body, the level-0 tutorials' Kinect steps; then
    /// KinectThrow's reach within its time and the lean, hip and knee movement.
    /// </summary>
    [Collection("Game")]
    public class KinectBodyGamesTests
    {
        /// <summary>
        /// Holds the last text sent for each joint, keyed by joint name, so Body can skip joints
        /// that haven't moved.
        /// </summary>
        static readonly Dictionary<string, string> Sent = new Dictionary<string, string>();

        static void Until(TestGame game, Func<bool> done, string what, Action act = null)
        {
            // Runs at most 1500 steps; with the default half-second wait that is up to 750 s of
            // game time. A given act replaces the wait entirely, so it must advance time itself.
            for (int i = 0; i < 1500 && !done(); i++)
                (act ?? (() => game.Run("wait 0.5")))();
            Assert.True(done(), what);
        }

        /// <summary>
        /// The awaited text doubles as the failure message.
        /// </summary>
        static void UntilShown(TestGame game, string text) => Until(game, () => game.Show().Contains(text), text);

        /// <summary>With --kinect, a new player who played the given levels of game N opens LEVEL.</summary>
        static TestGame Open(int n, string level, params int[] played)
        {
            var game = new TestGame();
            GameHost.Start(game.DataDir, true, "SCN_Menu");
            // Cleared after the restart, so the skeleton set up before this is not remembered as
            // already sent and the first Body call sends every joint.
            Sent.Clear();
            // Sets up a body 2 m away with the right wrist at 0.95, above the head at 0.7, held
            // for just over a second.
            game.Run("joint SpineBase 0 0 2", "joint SpineShoulder 0 0.5 2", "joint Head 0 0.7 2", "joint WristLeft -0.2 0 2",
                "joint WristRight 0.3 0.95 2", "wait 1.1");
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0");
            // Game indices are zero-based, so game N is stored at N - 1. Each listed level is
            // recorded with 3 stars and a performance of 0.9.
            foreach (int done in played)
                UserController.Current.Games[n - 1].Performances.Add(new PerformanceData { Game = n - 1, Level = done, Performance = 0.9f, Stars = 3 });
            // Fixing the seed makes the level's random spawns repeat from run to run.
            UnityEngine.Random.InitState(3);
            game.Run("click Play", "click Game " + n, "click " + level, "wait 5.5");
            // With no arguments, Body sends an upright body with both arms hanging, so the level
            // starts with the player at rest.
            Body(game);
            return game;
        }

        static TestGame Tutorial(int n, string answer)
        {
            // With no levels recorded, the Level 1 button opens the level-0 tutorial.
            TestGame game = Open(n, "Level 1");
            UntilShown(game, "button PopUp " + answer);
            game.Run("click PopUp " + answer);
            return game;
        }

        /// <summary>
        /// A body 2 m from the sensor (metres): shoulders LEAN sideways off hips at HIP, knees KNEE nearer, each wrist
        /// where given from its shoulder (else hanging), the elbow halfway (down when Bent); the changes are sent.
        /// </summary>
        static void Body(TestGame game, float lean = 0, float hip = 0, float knee = 0, Vector3? right = null, Vector3? left = null)
        {
            // The shoulder centre is the hip x shifted by the lean. SpineMid takes half the lean,
            // so the spine stays a straight line.
            float s = hip + lean;
            var joints = new List<(string, Vector3)> { ("SpineBase", new Vector3(hip, 0, 2)), ("SpineMid", new Vector3(hip + lean / 2, 0.25f, 2)),
                ("SpineShoulder", new Vector3(s, 0.5f, 2)) };
            foreach (var (side, k, w) in new[] { ("Right", 1, right), ("Left", -1, left) })
            {
                // k is +1 on the right and -1 on the left, so each shoulder sits 0.2 m to its own
                // side. Without an offset the wrist hangs 0.55 m below the shoulder.
                Vector3 shoulder = new Vector3(s + 0.2f * k, 0.45f, 2), wrist = shoulder + (w ?? new Vector3(0, -0.55f, 0));
                // Knees go to z = 2 - knee, so a positive knee value brings them toward the
                // sensor. The hips stand 0.15 m to each side, making the hip width 0.3 m.
                joints.AddRange(new[] { ("Hip" + side, new Vector3(hip + 0.15f * k, -0.05f, 2)), ("Knee" + side, new Vector3(hip + 0.15f * k, -0.45f, 2 - knee)),
                    ("Shoulder" + side, shoulder), ("Elbow" + side, w == Bent ? shoulder + new Vector3(0, -0.27f, 0) : (shoulder + wrist) / 2), ("Wrist" + side, wrist) });
            }
            foreach (var (name, p) in joints)
            {
                // Invariant formatting keeps the decimal point whatever the machine's culture.
                // This string is also the value compared against Sent.
                string at = FormattableString.Invariant($"{p.x:0.###} {p.y:0.###} {p.z:0.###}");
                // The assignment inside the command stores the new text, so a repeated call with
                // the same pose sends nothing.
                if (!Sent.TryGetValue(name, out var was) || was != at)
                    game.Run("joint " + name + " " + (Sent[name] = at));
            }
        }

        /// <summary>
        /// Punch puts the wrist 0.55 m straight toward the sensor and Up puts it 0.55 m above the
        /// shoulder. Bent puts the wrist just below the shoulder and 0.2 m forward, with the elbow
        /// drawn down by Body.
        /// </summary>
        static readonly Vector3 Punch = new Vector3(0, 0, -0.55f), Up = new Vector3(0, 0.55f, 0), Bent = new Vector3(0, -0.05f, -0.2f);

        /// <summary>One arm bent, then thrust up.</summary>
        static void Thrust(TestGame game, float hip, bool right = true)
        {
            // Bent and Up are sent with no wait between them, so the arm straightens in one step.
            // Only the moving arm is given; the other one hangs.
            foreach (Vector3 w in new[] { Bent, Up })
                Body(game, hip: hip, right: right ? w : (Vector3?)null, left: right ? (Vector3?)null : w);
            // After 0.2 s both arms hang again, leaving the next Thrust a fresh bend to start
            // from.
            game.Run("wait 0.2");
            Body(game, hip: hip);
        }

        /// <summary>The hips that bring G5's player to X.</summary>
        static float HipFor(float x) => (Mathf.Clamp(x, -8, 8) + 8) / 16 * 0.9f - 0.45f;

        [Fact]
        public void G3Level2IsWonByLeaningUnderTheWasteAndPunching()
        {
            // With levels 0 and 1 recorded, the Level 3 button opens level 2.
            using var game = Open(3, "Level 3", 0, 1);
            var g = game.Find<G3DejetosSolidosController>();
            Until(game, () => game.Find<CanvasVictory>() != null, "the victory screen", () =>
            {
                float px = g.playerMovimentRef.trnPlayer.localPosition.x;
                // Picks the nearest waste ahead, with z between 0 and 17.5. When there is none,
                // the default vector's z of 0 marks that case.
                Vector3 w = UnityEngine.Object.FindObjectsOfType<DejSolObjHolder>().Select(x => x.transform.localPosition)
                    .Where(x => x.z > 0 && x.z < 17.5f).OrderBy(x => x.z).FirstOrDefault();
                if (w.z == 0 || TimeController.GamePaused) { Body(game); game.Run("wait 0.2"); return; }
                // Chooses the arm whose side, one unit off the player, is nearer the waste, then
                // aims the player one unit away from it, clamped to ±4.5. For waste at x 2 and the
                // player at 0: |2 - 0 - 1| = 1 is less than |2 + 1| = 3, so arm is 1 and error is
                // 1.
                float arm = Math.Abs(w.x - px - 1) <= Math.Abs(w.x - px + 1) ? 1 : -1, error = Mathf.Clamp(w.x - arm, -4.5f, 4.5f) - px;
                if (Math.Abs(error) > 0.3f)
                    Body(game, lean: Math.Sign(error) * (0.045f + 0.18f * Math.Min(1, Math.Abs(error) / 1.5f)));
                else
                    Body(game, right: arm > 0 ? Punch : (Vector3?)null, left: arm < 0 ? Punch : (Vector3?)null);
                game.Run("wait 0.1");
                // Going upright after every step makes each lean or punch a separate movement.
                Body(game);
            });
            Assert.Contains("text Victory Score: " + g.score.Score, game.Show());
        }

        [Fact]
        public void G5Level2IsWonByCatchingWithTheAvatarsHandsAndThrowing()
        {
            using var game = Open(5, "Level 3", 0, 1);
            var g = game.Find<G5FontesDePoluicaoController>();
            Transform player = g.character.transform;
            // Maps each receiver's expected pollution type to its x, so a held item can be walked
            // to its receiver.
            var receiverX = g.receivers.ToDictionary(x => x.fonteEsperada, x => x.transform.position.x);
            Until(game, () => game.Find<CanvasVictory>() != null, "the victory screen", () =>
            {
                Vector3 p = player.position;
                FontesPoluicaoObject held = g.RightHand.holdedObject ?? g.LeftHand.holdedObject;
                // True also when neither hand holds anything, since both values are then null.
                bool right = held == g.RightHand.holdedObject;
                Vector3 item = UnityEngine.Object.FindObjectsOfType<FontesPoluicaoObject>().Where(x => x.CurrentState == FontesPoluicaoObject.State.Free)
                    .Select(x => x.transform.position).Where(x => x.x < 8).OrderBy(x => -x.x).DefaultIfEmpty(p - Vector3.right).First();
                // A held item goes to its receiver, stepping 0.2 to the side of the holding hand
                // at z -3.5. Otherwise the player aims one unit right of the item.
                Vector3 to = held ? new Vector3(receiverX[held.tipoDePoluicao] + (right ? -0.2f : 0.2f), 0, -3.5f) : item + Vector3.right;
                // A target more than 0.3 ahead draws the knees back; one more than 0.3 behind
                // brings them forward.
                float dz = to.z - p.z, knee = dz > 0.3f ? -0.1f : dz < -0.3f ? 0.16f : 0;
                if (held && Math.Abs(to.x - p.x) < 0.8f && Math.Abs(dz) < 0.6f) Thrust(game, HipFor(to.x), right);
                else Body(game, hip: HipFor(to.x), knee: knee);
                game.Run("wait 0.1");
            });
            Assert.Contains("text Victory Score: " + g.score.Score, game.Show());
        }

        [Fact]
        public void G3TutorialTakesAPunchAndEscapeEndsItWithNoMarkLeft()
        {
            using var game = Tutorial(3, "No");
            UntilShown(game, "Dialogue Text: Dê um soco em direção à tela para quebrar o lixo.");
            game.Run("wait 2");
            DejSolObjHolder waste = game.Find<DejSolObjHolder>();
            Body(game, right: Punch);
            // A destroyed Unity object compares as false, so this waits for the waste to be
            // destroyed.
            Until(game, () => !waste, "the waste broken");
            Body(game);
            UntilShown(game, "Dialogue Text: Incline o corpo para ir até a marca.");

            // Escape ends the tutorial and takes its mark away: leaning across it neither stops nor pauses the game.
            game.Run("key Escape", "wait 5");
            Body(game, lean: 0.15f);
            game.Run("wait 2");
            // After the lean, the avatar must stand at x 3.x or 4.x with z 0.0.
            Assert.Matches("text Avatar: avatar at x [34]\\.\\d z 0\\.0", game.Show());
            Assert.True(game.Find<G3DejetosSolidosController>().playerMovimentRef.enabled && !TimeController.GamePaused);
        }

        [Fact]
        public void G5TutorialTakesACatchAndAThrustAndEscapeEndsItWithNoItemLeft()
        {
            using var game = Tutorial(5, "No");
            var g = game.Find<G5FontesDePoluicaoController>();
            UntilShown(game, "Dialogue Text: Mova o quadril");
            FontesPoluicaoObject item = game.Find<FontesPoluicaoObject>();

            // The right hand's trigger is on the avatar's left hand bone: raising the arm moves it up the board.
            Body(game, right: Up);
            game.Run("wait 0.1");
            Assert.True(g.RightHand.transform.position.z > g.character.transform.position.z + 1);
            // Aims the player 0.3 past the item's x. The same hips are kept for the throw that
            // follows.
            float hip = HipFor(item.transform.position.x + 0.3f);
            Body(game, hip: hip);
            game.Run("wait 4");
            Assert.Same(item, g.LeftHand.holdedObject);
            UntilShown(game, "Dialogue Text: Dobre o braço e estique-o de uma vez para jogar o resíduo.");
            Thrust(game, hip, false);
            // Waits for the item to be destroyed.
            Until(game, () => !item, "the item absorbed");
            UntilShown(game, "Dialogue Text: Pegue este resíduo orgânico");

            game.Run("key Escape", "wait 5");
            // No item whose name ends in E4 remains in the scene.
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<FontesPoluicaoObject>(), x => x.name.EndsWith("E4"));
            Assert.True(g.PlayerMoviment.enabled && !TimeController.GamePaused);
        }

        [Fact]
        public void KinectThrowFiresOnAReachWithinItsTimeOnceAHold()
        {
            using var game = Open(3, "Level 1");
            var thrower = game.Find<KinectThrow>();
            var throws = new List<bool>();
            // Each throw adds the bool it reports, so the list records the order and the count of
            // throws.
            thrower.OnThrow += throws.Add;

            // 0.7 to 0.9 of the arm toward the sensor at once fires once, however long held; in 1.5 s, or up, never.
            Body(game, left: Punch);
            game.Run("wait 2");
            Body(game);
            // These two reaches come 1.5 s apart, so the arm gets there slowly rather than at
            // once.
            Body(game, left: new Vector3(0, -0.33f, -0.44f));
            game.Run("wait 1.5");
            Body(game, left: new Vector3(0, -0.17f, -0.52f));
            Body(game);
            Body(game, right: Punch);
            game.Run("wait 0.1");
            Body(game, right: Up);
            game.Run("wait 0.1");
            // Exactly two throws fired: the left-arm punch reported false and the right-arm punch
            // true.
            Assert.Equal(new[] { false, true }, throws);
        }

        [Fact]
        public void LeanMovesG3AtAPaceAndHipsPlaceAndKneesMoveG5()
        {
            using var game = Tutorial(3, "Yes");
            PlayerMoviment moviment = game.Find<PlayerMoviment>();
            Transform player = moviment.trnPlayer;
            // Answering Yes skips the tutorial; movement starts once it is enabled.
            Until(game, () => moviment.enabled, "the game");

            // Shoulders off the hips by 0.1 hip widths: still; 0.3: 1.5 units/s; 1: capped at 6 (for about 0.7 s).
            float Moved(float lean) { float x = player.localPosition.x; Body(game, lean: lean); game.Run("wait 0.5"); Body(game); return player.localPosition.x - x; }
            // With 0.3 m hips, these leans are 0.1, 0.3 and 1 hip widths.
            Assert.Equal(0, Moved(0.03f), 2);
            Assert.InRange(Moved(-0.09f), -1.3f, -0.8f);
            Assert.InRange(Moved(0.3f), 3.4f, 4.3f);

            // G5: hips at -0.75 hip widths place the player a quarter across; knees nearer or farther move it.
            using var game5 = Tutorial(5, "Yes");
            Transform p5 = game5.Find<KinectCharacter>().transform;
            Until(game5, () => game5.Find<PlayerMoviment>().enabled, "the game");
            // HipFor(-4) = (-4 + 8) / 16 × 0.9 - 0.45 = -0.225, which is -0.75 of the 0.3 m hip
            // width, so the player settles at x -4.
            Body(game5, hip: -0.225f);
            game5.Run("wait 4");
            Assert.Equal(-4, p5.position.x, 1);
            float Step(float knee) { float z = p5.position.z; Body(game5, hip: -0.225f, knee: knee); game5.Run("wait 0.5"); return p5.position.z - z; }
            // Knees 0.1 m nearer leave the player in place. Knees 0.125 m farther step it forward,
            // and 0.2 m nearer step it back.
            Assert.Equal(0, Step(0.1f), 2);
            Assert.InRange(Step(-0.125f), 2, 2.8f);
            Assert.InRange(Step(0.2f), -2.8f, -2);
        }
    }
}
