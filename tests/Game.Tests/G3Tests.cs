/*
 * Plays the G3 river-waste scene through the TestGame harness and checks what Show() prints, the
 * controller's health and private fields, the save file and the level stars. Most tests start from
 * the menu and drive play with text commands such as tilt, click and wait. Until and UntilShown
 * poll by running short waits, MoveTo steers the player by tilting, and Play combines them into a
 * simple player that aims at the nearest landed waste and shoots. The last three tests skip the
 * menu: Rig loads the scene at level 0 and makes it playable, and Spawn places waste by hand so
 * that each rule is tested alone. Every test is in the Game collection, so xUnit runs them one at
 * a time rather than in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// G3 Dejetos Sólidos: tilting and shooting at waste, the jobs from the start command, then the rules they rest on.
    /// </summary>
    [Collection("Game")]
    public class G3Tests
    {
        /// <summary>
        /// Runs the game one wait of step at a time until done holds, for at most 2000 waits (200
        /// seconds at the default 0.1). It then asserts done with what as the message, so a
        /// condition met on the last wait still passes and a timeout fails instead of hanging.
        /// </summary>
        static void Until(TestGame game, Func<bool> done, string what, string step = "0.1")
        {
            for (int i = 0; i < 2000 && !done(); i++) game.Run("wait " + step);
            Assert.True(done(), what);
        }

        /// <summary>
        /// Polls the printed screen every 0.5 until it contains text, which also serves as the
        /// failure message.
        /// </summary>
        static void UntilShown(TestGame game, string text) => Until(game, () => game.Show().Contains(text), text, "0.5");

        /// <summary>
        /// The 3 picks this game for OpenLevel, and level and played pass through unchanged; the
        /// level tests pass the lower level indices, such as 0 and 1 for Level 3.
        /// </summary>
        static TestGame Open(string level, params int[] played) => OpenLevel(3, level, played);

        static G3DejetosSolidosController Game(TestGame game) => game.Find<G3DejetosSolidosController>();
        static float PlayerX(TestGame game) => Game(game).playerMovimentRef.trnPlayer.localPosition.x;
        static List<DejSolObjHolder> Waste(TestGame game) => Object.FindObjectsOfType<DejSolObjHolder>().ToList();
        /// <summary>
        /// Keeps only waste whose MoveObject has left its bezier arc, that is, waste already down
        /// on the river; waste still in the air is not aimed at.
        /// </summary>
        static List<DejSolObjHolder> Floating(TestGame game) => Waste(game).Where(x => !x.GetComponent<MoveObject>().followingBezier).ToList();
        /// <summary>
        /// Counts shots in flight: active shot children that report not Available.
        /// GetComponentsInChildren skips inactive objects here, so pooled shots that were switched
        /// off are not counted.
        /// </summary>
        static int Shots(TestGame game) => Game(game).trnHolderTiros.GetComponentsInChildren<DejSolTiro>().Count(x => !x.Available);

        /// <summary>
        /// Tilts toward x until the player stands within a quarter unit of it, or the game pauses.
        /// </summary>
        static void MoveTo(TestGame game, float x)
        {
            // Each pass tilts half right or half left toward x and waits 0.03. The loop also stops
            // when the game pauses, because tilting then leaves the player where it is, and it
            // ends after 200 passes so an unreachable x cannot loop forever.
            for (int i = 0; i < 200 && !TimeController.GamePaused && Math.Abs(PlayerX(game) - x) > 0.25f; i++)
                game.Run("tilt " + (x > PlayerX(game) ? "0.5" : "-0.5") + " 0", "wait 0.03");
            // Levels the tilt so the player stops drifting once it is in place.
            game.Run("tilt 0 0");
        }

        /// <summary>
        /// Plays as a player would: stands before the nearest floating waste and shoots.
        /// </summary>
        static void Play(TestGame game, Func<bool> done)
        {
            for (int i = 0; i < 3000 && !done(); i++)
            {
                // Aims at the nearest landed waste ahead: z above 1 drops waste already at or past
                // the player, which the river carries toward lower z, and ordering by z puts the
                // closest first.
                DejSolObjHolder target = Floating(game).Where(x => x.transform.localPosition.z > 1).OrderBy(x => x.transform.localPosition.z).FirstOrDefault();
                if (target) MoveTo(game, target.transform.localPosition.x);
                // With no target it only waits. After a shot it waits 0.1, and clicks made before
                // the shot has recharged fire nothing, so the next pass simply tries again.
                game.Run(target ? "click Shot" : "wait 0.1", "wait 0.1");
            }
            // Fails if 3000 passes end before done holds.
            Assert.True(done());
        }

        [Fact]
        public void Level2WasteComesAlongTheArcBreaksOrHurtsAndTheThreeStagesEndInVictory()
        {
            // The save later records this level as 2, so Level 3 is level index 2, opened with 0
            // and 1 marked played; its countdown starts at 3.
            using var game = Open("Level 3", 0, 1);
            Assert.Contains("text Counter Text: 3", game.Show());
            Until(game, () => Waste(game).Count > 0, "waste");
            Transform first = Waste(game)[0].transform;
            game.Run("wait 0.4");
            // A height above 2 after 0.4 seconds means the waste was thrown up along its arc
            // rather than dropped straight onto the river.
            Assert.True(first.localPosition.y > 2, "thrown up along the arc");

            // Sends the player to the side opposite the waste. After two seconds of tilt it stands
            // exactly at ±4.5, the edge where it stops, while the waste has landed at height 0.1.
            float away = first.localPosition.x > 0 ? -4.5f : 4.5f;
            game.Run("tilt " + (away > 0 ? "0.5" : "-0.5") + " 0", "wait 2", "tilt 0 0");
            Assert.Equal(away, PlayerX(game));
            Assert.Equal(0.1f, first.localPosition.y, 3);

            // Two clicks at once give one shot, and one more click after 0.4 gives a second, so
            // each shot needs a short recharge.
            game.Run("click Shot", "click Shot");
            Assert.Equal(1, Shots(game));
            game.Run("wait 0.4", "click Shot");
            Assert.Equal(2, Shots(game));

            // With the player aside, the first waste gets past unbroken once its z drops below
            // -2.5, and it takes a quarter of the health, shown as 75%.
            Until(game, () => first.localPosition.z < -2.5f, "the first waste past the player");
            Assert.Equal(0.75f, Game(game).GetHealth, 3);
            Assert.Contains("text Health: 75%", game.Show());

            // Plays out the three stages up to the end dialogue, then waits for the victory
            // screen; levelStage 2 is the last of stages 0, 1 and 2.
            Play(game, () => game.Show().Contains("text Dialogue Text: O rio está limpo de novo!"));
            UntilShown(game, "text Victory Score");
            G3DejetosSolidosController g = Game(game);
            Assert.Equal(2, Get<int>(g, "levelStage"));
            Assert.Contains("text Victory Score: " + g.score.Score, game.Show());
            // Save slot 0 records the level index and the score shown on screen.
            string save = File.ReadAllText(game.SavePath(0));
            Assert.Contains("<Level>2</Level>", save);
            Assert.Contains("<Score>" + g.score.Score + "</Score>", save);
            game.Run("click Victory Menu", "wait 5.5");
            Assert.Contains("button Free Level", game.Show());
            // After the menu reloads, the button for level index 2 shows as many lit star sprites
            // as stars were earned.
            Assert.All(game.Find<MenuScreenLevelSelection>().btLevel[2].btn.Stars.Take(g.score.Stars), x => Assert.Equal("TEX_Menu_Icone_Estrela_2", x.sprite.name));
        }

        [Fact]
        public void WasteLetPastBringsHealthToZeroAndTheGameOverScreen()
        {
            using var game = Open("Level 1");
            // With no level played, the tutorial offer appears, and Yes skips straight to the
            // countdown.
            UntilShown(game, "button PopUp Yes");
            game.Run("click PopUp Yes", "wait 0.5");
            Assert.Contains("text Counter Text: 3", game.Show());
            G3DejetosSolidosController g = Game(game);
            // Nothing is shot, so waste gets past until health reaches 0.
            Until(game, () => g.GetHealth < 0.01f, "health at 0%");
            Assert.Contains("text Game Over Title: Fim de jogo", game.Show());
            // A lost level offers no Next button, and the controller's object is switched off.
            Assert.DoesNotContain("button Game Over Next", game.Show());
            Assert.Equal(0, g.GetHealth);
            Assert.False(g.gameObject.activeSelf);
        }

        [Fact]
        public void NaoPlaysTheLevel0TutorialAndSkipInTheEndDialogueEndsOnlyTheDialogue()
        {
            using var game = Open("Level 1");
            // No leads into the level 0 tutorial: first one waste to break, then a mark to reach.
            UntilShown(game, "text Dialogue Text: O rio está cheio de lixo!");
            UntilShown(game, "text PopUp Message: Você deseja pular o tutorial?");
            game.Run("click PopUp No");
            UntilShown(game, "text Dialogue Text: Toque em Atirar para quebrar o lixo.");
            Until(game, () => Floating(game).Count == 1, "the tutorial's waste");
            game.Run("click Shot");
            Until(game, () => Waste(game).Count == 0, "broken");

            UntilShown(game, "text Dialogue Text: Incline o tablet para ir até a marca.");
            // The mark E2 is printed at its screen position, and half a second of right tilt
            // reaches it, after which the countdown shows 3.
            Assert.Contains("object E2 at 1085 166", game.Show());
            game.Run("wait 1", "tilt 0.5 0", "wait 0.5", "tilt 0 0");
            Assert.Contains("text Counter Text: 3", game.Show());
            game.Run("wait 3.5");
            Play(game, () => game.Show().Contains("text Dialogue Text: O rio já está mais limpo."));
            // Half a second after Skip the victory screen is up and no counter is printed.
            game.Run("click Skip", "wait 0.5");
            Assert.Contains("text Victory Score", game.Show());
            Assert.DoesNotContain("Counter Text", game.Show());
        }

        [Fact]
        public void Level1HasItsOwnTutorialAndSkipDuringEitherLevel0StepCountsDown()
        {
            // Level 2, with level 0 played, opens the Level 1 tutorial and then a countdown from
            // 3.
            using var game = Open("Level 2", 0);
            UntilShown(game, "button PopUp No");
            game.Run("click PopUp No");
            UntilShown(game, "text Dialogue Text: Cada um mostra quantos acertos ainda aguenta.");
            UntilShown(game, "text Counter Text: 3");

            // Runs twice from a fresh game opened at Level 1: once pressing Skip while the
            // tutorial's waste floats, and once after it is broken and the mark step is shown.
            foreach (bool moving in new[] { false, true })
            {
                game.Restart();
                // Picks the first user and goes through the menu; 5.5 is the same wait the other
                // tests use after leaving a screen.
                game.Run("click #UserButton_0", "click Play", "click Game 3", "click Level 1", "wait 5.5");
                UntilShown(game, "button PopUp No");
                game.Run("click PopUp No");
                Until(game, () => Floating(game).Count == 1, "the tutorial's waste");
                if (moving)
                {
                    game.Run("click Shot");
                    UntilShown(game, "text Dialogue Text: Incline o tablet para ir até a marca.");
                }
                // Either way, Skip leads to the countdown with all tutorial waste removed and the
                // game unpaused.
                game.Run("wait 1", "click Skip");
                Assert.Contains("text Counter Text: 3", game.Show());
                Assert.Empty(Waste(game));
                Assert.False(TimeController.GamePaused);
            }
        }

        [Fact]
        public void TheFreeLevelKeepsSendingWasteUntilGameOverAndRecordsTheRun()
        {
            using var game = Open("Free Level", 0, 1, 2);
            G3DejetosSolidosController g = Game(game);
            var seen = new HashSet<DejSolObjHolder>();
            // Waits for the countdown to show VAI!, then gathers every waste seen on each 0.5 poll
            // until the Muito Bem! game over screen.
            UntilShown(game, "text Counter Text: VAI!");
            Until(game, () => { seen.UnionWith(Waste(game)); return game.Show().Contains("text Game Over Title: Muito Bem!"); }, "game over", "0.5");
            Assert.True(seen.Count > 2, "more waste than the stage's count");
            // The stage never advances, and the save records the free level as index 3.
            Assert.Equal(0, Get<int>(g, "levelStage"));
            Assert.Contains("<Level>3</Level>", File.ReadAllText(game.SavePath(0)));
        }

        [Fact]
        public void ThePauseMenuStopsTheRiverContinuesRestartsAndLeaves()
        {
            using var game = Open("Level 3", 0, 1);
            Until(game, () => Waste(game).Count > 0, "waste");
            // Pauses two seconds into play, with waste on the river.
            game.Run("wait 2", "click Pause");
            Assert.Contains("button Pause Continue", game.Show());
            Transform waste = Waste(game)[0].transform;
            Vector3 at = waste.localPosition;
            // While paused, neither the waste nor the player moves, even under tilt.
            game.Run("tilt 0.5 0", "wait 2");
            Assert.Equal(at, waste.localPosition);
            Assert.Equal(0, PlayerX(game));

            game.Run("tilt 0 0", "click Pause Continue", "wait 0.5");
            // After Continue, the waste moves on toward lower z.
            Assert.True(waste.localPosition.z < at.z);
            G3DejetosSolidosController g = Game(game);
            game.Run("click Pause", "click Pause Restart");
            UntilShown(game, "text Counter Text");
            // Restart builds a new controller rather than resetting the old one.
            Assert.NotSame(g, Game(game));
            UntilShown(game, "button Pause");
            game.Run("click Pause", "click Pause Menu Button", "wait 5.5");
            Assert.Contains("scene SCN_Menu", game.Show());
        }

        /// <summary>
        /// The scene at level 0, its start dialogue on and no waste sent, with time running, the player moving
        /// and shots allowed as in the game; the rule tests place their own waste.
        /// </summary>
        static G3DejetosSolidosController Rig(TestGame game)
        {
            // Sets level 0 before loading and waits 0.1 for the scene. Time, player movement and
            // the private canShot flag are then switched on by hand, so shots and tilting work
            // while the start dialogue is still up.
            game.Find<GameController>().SetMiniGameLevel(0);
            UnityEngine.SceneManagement.SceneManager.LoadScene("SCN_G3_DejetosSolidos");
            game.Run("wait 0.1");
            G3DejetosSolidosController g = Game(game);
            g.TimeManager.SetPause(false, false);
            g.playerMovimentRef.enabled = true;
            g.GetType().GetField("canShot", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(g, true);
            // Starts the score so that breaks and Finish are counted.
            g.score.Start();
            return g;
        }

        /// <summary>
        /// Puts waste of the given prefab index under the item holder, already down at height 0.1
        /// and moving along -z at speed. Init gets its damage from the prefab entry. Adding it to
        /// the private objectsInstance list makes it one of the controller's own, which is the list
        /// the damage test sees emptied.
        /// </summary>
        static DejSolObjHolder Spawn(G3DejetosSolidosController g, int type, float x, float z, float speed)
        {
            DejSolObjHolder waste = Object.Instantiate(g.objsPrefabs[type].Prefab, g.trnHolderItens);
            waste.transform.localPosition = new Vector3(x, 0.1f, z);
            waste.GetComponent<MoveObject>().speed = new Vector3(0, 0, -speed);
            waste.Init(0, g.objsPrefabs[type].Damage, g);
            Get<List<GameObject>>(g, "objectsInstance").Add(waste.gameObject);
            return waste;
        }

        [Fact]
        public void ShotsBreakOnlyWhatTheyTouchAndLeaveAtTheFinishLineAndWastePastTheDamageLineHurtsOnce()
        {
            using var game = new TestGame("SCN_G3_DejetosSolidos");
            var g = Rig(game);
            // near lies straight ahead of the player at x 0; aside is 3 units over and twice as
            // far away.
            DejSolObjHolder near = Spawn(g, 0, 0, 8, 3), aside = Spawn(g, 0, 3, 16, 3);
            game.Run("click Shot", "wait 0.5");
            // One shot breaks near and misses aside.
            Assert.False(near);
            Assert.True(aside);
            game.Run("click Shot");
            Assert.Equal(2, Shots(game));
            game.Run("wait 3");
            // Three seconds later both shots are gone and health is untouched, so shots leave at
            // the finish line without doing harm.
            Assert.Equal(0, Shots(game));
            Assert.Equal(1, g.GetHealth);

            // Standing in front of aside does not stop it. It does damage only once past z -0.9,
            // two more seconds cost no second quarter, and after that the list of waste is empty.
            MoveTo(game, 3);
            Until(game, () => g.GetHealth < 1, "damage");
            Assert.True(aside.transform.localPosition.z < -0.9f, "not before the damage line");
            game.Run("wait 2");
            Assert.Equal(0.75f, g.GetHealth, 3);
            Assert.Empty(Get<List<GameObject>>(g, "objectsInstance"));
        }

        [Fact]
        public void WasteBreaksAtItsLastHitAndBreaksInQuickSuccessionRaiseTheScore()
        {
            using var game = new TestGame("SCN_G3_DejetosSolidos");
            var g = Rig(game);
            // Prefab 2 stands still and takes three hits. Two hits leave it whole with no break
            // effect; the third breaks it and leaves one ParticleDestroyController, which is gone
            // 1.5 seconds later.
            DejSolObjHolder tire = Spawn(g, 2, 0, 12, 0);
            tire.TomarDano();
            tire.TomarDano();
            game.Run("wait 0.1");
            Assert.True(tire);
            Assert.Empty(Object.FindObjectsOfType<ParticleDestroyController>());
            tire.TomarDano();
            game.Run("wait 0.1");
            Assert.False(tire);
            Assert.Single(Object.FindObjectsOfType<ParticleDestroyController>());
            game.Run("wait 1.5");
            Assert.Empty(Object.FindObjectsOfType<ParticleDestroyController>());

            // Prefab 0 breaks at its first hit, right after the tire. With a combo of 2 and a
            // finish value of 80, the score is ceil(4.2 × 2 × 80) = 672.
            Spawn(g, 0, 0, 12, 0).TomarDano();
            g.score.Finish(80);
            // Two breaks within the cooldown make a combo of 2; 80 is at least the 70 of two stars.
            Assert.Equal((int)Math.Ceiling(4.2f * 2 * 80), g.score.Score);
            Assert.Equal(2, g.score.Stars);
        }

        [Fact]
        public void ThePoolHandsOutFreeShotsAndMakesMoreAndTheRechargeRunsOnGameTime()
        {
            using var game = new TestGame("SCN_G3_DejetosSolidos");
            var g = Rig(game);
            // The private shot pool starts with ten shots under the shot holder.
            var pool = Get<Pool<DejSolTiro>>(g, "_poolShots");
            Assert.Equal(10, g.trnHolderTiros.childCount);
            var handed = new List<DejSolTiro>();
            // Eleven requests give eleven different shots, the last one newly made, as the child
            // count grows to 11. Each shot is sent off to x -20.
            for (int i = 0; i < 11; i++)
            {
                DejSolTiro shot = pool.GetItem();
                Assert.DoesNotContain(shot, handed);
                shot.Init(new Vector3(-20, 0, 0));
                handed.Add(shot);
            }
            Assert.Equal(11, g.trnHolderTiros.childCount);
            // A shot that is switched off is free again and is the next one handed out.
            handed[3].gameObject.SetActive(false);
            Assert.Same(handed[3], pool.GetItem());

            int before = Shots(game);
            // Of the three clicks only the first fires, because 0.2 seconds is too short for the
            // recharge.
            game.Run("click Shot", "click Shot", "wait 0.2", "click Shot");
            Assert.Equal(before + 1, Shots(game));
            // A second of pause does not count toward the recharge, but 0.1 more of play completes
            // it.
            g.TimeManager.SetPause(true, false);
            game.Run("wait 1");
            g.TimeManager.SetPause(false, false);
            game.Run("click Shot");
            Assert.Equal(before + 1, Shots(game));
            game.Run("wait 0.1", "click Shot");
            Assert.Equal(before + 2, Shots(game));
        }
    }
}
