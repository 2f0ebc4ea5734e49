/*
 * Drives game 5 through the TestGame harness with text commands (click, tilt, drag, mouse, wait)
 * and checks the controller's fields, the text that Show reports and the save file. Open seeds the
 * random generator, records earlier levels on the current user and enters a level. Catch, Throw
 * and StandAsideUntil then steer the player, hold items and throw them at receivers, the way a
 * player would. Items and To look up live scene objects on each call, so they always reflect the
 * current frame. The tests share one xUnit collection, so they never run in parallel with the
 * other "Game" tests that use the same scene and user.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using G5 = G5FontesDePoluicaoController;
using Object = UnityEngine.Object;
using State = FontesPoluicaoObject.State;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    // G5 Fontes de Poluição: catching and throwing pollution from the start command, then the rules they rest on.
    [Collection("Game")]
    public class G5Tests
    {
        // A new player with the given levels of game 5 played opens LEVEL (a level selection button).
        static TestGame Open(string level, params int[] played)
        {
            var game = new TestGame();
            // Seeding before the player exists makes the game's random draws, and so the spawns,
            // repeat from test to test.
            UnityEngine.Random.InitState(5);
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0");
            // Performances go onto the current user before the menus open, so Open("Level 3", 0,
            // 1) enters with levels 0 and 1 already recorded.
            foreach (int done in played) Played(done);
            // The 5.5-second wait gives the level scene time to load before the test goes on.
            game.Run("click Play", "click Game 5", "click " + level, "wait 5.5");
            return game;
        }

        /// <summary>
        /// Index 4 and Game = 4 both stand for game 5 (zero-based); every record gets 0.9
        /// performance and 3 stars.
        /// </summary>
        static void Played(int level) =>
            UserController.Current.Games[4].Performances.Add(new PerformanceData { Game = 4, Level = level, Performance = 0.9f, Stars = 3 });

        /// <summary>
        /// The prefix Show puts before the dialogue line, joined with the expected Portuguese text.
        /// </summary>
        const string Said = "text Dialogue Text: ";

        static G5 Game(TestGame game) => game.Find<G5>();

        /// <summary>
        /// Absorbed items are left out, so an item that is shrinking into a receiver no longer
        /// counts as being in play; destroyed ones are not found at all.
        /// </summary>
        static FontesPoluicaoObject[] Items() =>
            Object.FindObjectsOfType<FontesPoluicaoObject>().Where(x => x.CurrentState != State.Absorved).ToArray();

        static string Screen(Vector3 world)
        {
            // The screen point is used for mouse and drag commands, which take pixel coordinates.
            Vector3 p = Camera.main.WorldToScreenPoint(world);
            // Rounds to whole pixels with invariant formatting, so (123.6, 40.2) becomes "124 40"
            // whatever the machine's locale.
            return string.Format(CultureInfo.InvariantCulture, "{0:0} {1:0}", p.x, p.y);
        }

        // Tilts the tablet so that a hand meets the free item furthest on its way, until a hand holds one.
        static FontesPoluicaoObject Catch(TestGame game)
        {
            G5 g = Game(game);
            FontesPoluicaoObject item = null;
            Until(game, () =>
            {
                // An item in the Collected state is already held by a hand, so the loop ends.
                item = Items().FirstOrDefault(x => x.CurrentState == State.Collected);
                if (item) return true;
                Vector3 hand = g.LeftHand.transform.position;
                // Picks the free item with the largest x below 6, the one furthest along its way.
                // With no such item it falls back to the hand itself, so d is zero and the player
                // keeps still.
                Vector3 d = Items().Select(x => x.transform.position).Where(x => x.x < 6).OrderBy(x => -x.x).DefaultIfEmpty(hand).First() - hand;
                // Offsets over 0.9 are taken 1.8 units back, so d.x 1.5 becomes -0.3. That falls
                // inside the dead band and gives no sideways tilt.
                if (d.x > 0.9f) d.x -= 1.8f;
                // Each axis tilts 0.5 either way, or not at all within 0.3 of the target. For
                // example, d = (0.4, 0, -0.1) sends "tilt 0.5 0".
                game.Run("tilt " + (d.x > 0.3f ? "0.5" : d.x < -0.3f ? "-0.5" : "0") + " " + (d.z > 0.3f ? "0.5" : d.z < -0.3f ? "-0.5" : "0"));
                return false;
            }, "a catch", "0.05");
            // Levels the tablet so the player stops once an item is held.
            game.Run("tilt 0 0");
            return item;
        }

        // Presses the held item and drags 4 water units away from where it is to go.
        static void Throw(TestGame game, FontesPoluicaoObject item, Vector3 towards)
        {
            Vector3 from = item.transform.position;
            // The drag runs from the item's screen point to a point 4 world units on the far side
            // from the target, so the release sends it towards the target.
            game.Run("drag " + Screen(from) + " " + Screen(from - (towards - from).normalized * 4));
        }

        static Vector3 Velocity(FontesPoluicaoObject item) => item.GetComponent<Rigidbody>().velocity;

        // Where the receiver for the item's type (or, if not right, another) stands.
        static Vector3 To(FontesPoluicaoObject item, bool right = true) =>
            Object.FindObjectsOfType<FontesPoluicaoReceiver>().First(x => (x.fonteEsperada == item.tipoDePoluicao) == right).transform.position;

        // Tilts the player to the near bank, below the items' way, then throws any item caught on the way at a
        // right or wrong receiver until the text shows; returns how many were thrown.
        static int StandAsideUntil(TestGame game, string text, bool right)
        {
            int thrown = 0;
            // Tilting towards -z for two seconds, then levelling, parks the player at the near
            // bank.
            game.Run("tilt 0 -0.5", "wait 2", "tilt 0 0");
            Until(game, () =>
            {
                // The is var pattern binds the held item or null; the following && uses Unity's
                // object truth test, so a destroyed item counts as none.
                if (Items().FirstOrDefault(x => x.CurrentState == State.Collected) is var held && held)
                {
                    Throw(game, held, To(held, right));
                    thrown++;
                }
                // The text is checked after any throw in the same step, so an item caught in the
                // final step is still thrown.
                return game.Show().Contains(text);
            }, text);
            return thrown;
        }

        static void AnItem(TestGame game) => Until(game, () => Items().Length > 0, "an item");

        static TestGame Level2()
        {
            // The "Level 3" button with levels 0 and 1 played is level 2; the save check in the
            // first test expects <Level>2</Level>.
            TestGame game = Open("Level 3", 0, 1);
            AnItem(game);
            return game;
        }

        [Fact]
        public void Level2ItemsAreCaughtThrownAbsorbedOrLostToTheSavedVictory()
        {
            using var game = Open("Level 3", 0, 1);
            // A fresh level opens on its countdown at 3.
            Assert.Contains("text Counter Text: 3", game.Show());
            G5 g = Game(game);
            AnItem(game);
            float start = Items()[0].transform.position.x;
            // A small rightward tilt for 0.2 s should move the first item along +x while the left
            // hand stays right of -0.9.
            game.Run("tilt 0.3 0", "wait 0.2");
            Assert.True(Items()[0].transform.position.x > start && g.LeftHand.transform.position.x > -0.9f);

            FontesPoluicaoObject item = Catch(game);
            Assert.Contains("text " + item.name + ": " + item.tipoDePoluicao + ", collected", game.Show());
            Vector3 pos = item.transform.position, dir = (To(item) - pos).normalized;
            // Holding the mouse on the item and pulling 3 units back from the receiver, without
            // releasing, aims the throw.
            game.Run("mouse " + Screen(pos) + " down", "mouse " + Screen(pos - dir * 3), "wait 0.1");
            // While a throw is being aimed, game time runs at one tenth of normal speed.
            Assert.Equal(0.1f, TimeController.timeScale);
            // The arrow shows the unit direction to the receiver and a strength equal to the
            // 3-unit pull.
            Assert.Contains(string.Format(CultureInfo.InvariantCulture, "text Arrow: throw towards x {0:0.00} z {1:0.00}, strength 3.0", dir.x, dir.z), game.Show());
            game.Run("mouse " + Screen(pos - dir * 3) + " up", "wait 0.35");
            Assert.Equal(State.Throwed, item.CurrentState);
            // The item counts as absorbed once the object is destroyed; the wait polls every 0.1
            // s.
            Until(game, () => !item, "the absorbed item gone", "0.1");
            Assert.Equal(1, g._objectsDestroyed);
            // A throw at the right receiver costs no health.
            Assert.Equal(1f, g.GetHealth);

            // The first throw is counted by hand; StandAsideUntil counts the rest until the end
            // dialogue shows.
            int thrown = 1 + StandAsideUntil(game, Said + "Todas as fontes de poluição foram tratadas!", true);
            Assert.Empty(Items());
            // The expected health treats the level as 11 items, each one not thrown costing 0.1.
            // With 4 thrown, that is 1 - 0.1 x 7 = 0.3.
            Assert.Equal(1 - 0.1f * (11 - thrown), g.GetHealth, 3);
            UntilShown(game, "text Victory Score");
            Assert.Contains("text Victory Score: " + g.score.Score, game.Show());
            // Slot 0's save file records level 2 as done.
            Assert.Contains("<Level>2</Level>", File.ReadAllText(game.SavePath(0)));
            game.Run("click Victory Menu", "wait 5.5");
            // Winning level 2 opens the free level on the selection screen.
            Assert.Contains("button Free Level", game.Show());
        }
    
        [Fact]
        public void WrongThrowsAndLostItemsEndInGameOver()
        {
            using TestGame game = Level2();
            G5 g = Game(game);
            FontesPoluicaoObject item = Catch(game);
            // One item thrown at a receiver for another type.
            Throw(game, item, To(item, false));
            Until(game, () => !item, "the absorbed item gone", "0.1");
            // A wrong receiver costs 0.05 health, half of what a lost item costs in the last test.
            Assert.Equal(0.95f, g.GetHealth, 3);
            // Every further item is thrown wrong or lost until health runs out.
            StandAsideUntil(game, "text Game Over Title: Fim de jogo", false);
            Assert.Equal(0, g.GetHealth);
            Assert.Contains("text Health: 0%", game.Show());
            // At game over the controller's object is switched off.
            Assert.False(g.gameObject.activeSelf);
        }

        [Fact]
        public void NaoPlaysTheLevel0TutorialSimSkipsItAndLevel1HasItsOwn()
        {
            // With nothing played, the "Level 1" button enters level 0, which offers the tutorial.
            using var game = Open("Level 1");
            G5 g = Game(game);
            UntilShown(game, "text PopUp Message: Você deseja pular o tutorial?");
            game.Run("click PopUp No");
            UntilShown(game, Said + "Este é um resíduo orgânico.");
            // Show lists the tutorial's item with its type, state and position, rounded to one
            // decimal.
            Assert.Contains("text #PRF_G5_Organico999: Organico, free, at x -4.0 z -2.7", game.Show());
            UntilShown(game, Said + "Incline o tablet para andar e pegue o resíduo com as mãos.");
            FontesPoluicaoObject item = Catch(game);
            UntilShown(game, Said + "Toque no resíduo, arraste para trás e solte para jogá-lo.");
            Throw(game, item, To(item));
            UntilShown(game, Said + "Pegue este resíduo orgânico e jogue-o no coletor de orgânicos.");
            item = Catch(game);
            Throw(game, item, To(item));
            // The tutorial ends on the level's own countdown.
            UntilShown(game, "text Counter Text: 3");
            AnItem(game);
            // The tutorial's items are not the level's, and its skip ended with it.
            Assert.Equal(0, g._objectsDestroyed);
            // Calling the tutorial's early exit once it has ended brings back no countdown a
            // second time, as the next check shows.
            g.GuideManager.Fase1StartTutorial.ExitAntecipated();
            game.Run("wait 1");
            Assert.DoesNotContain("Counter Text", game.Show());

            game.Run("click Pause", "click Pause Restart");
            UntilShown(game, "button PopUp Yes");
            // Answering yes to the skip question after a restart goes straight to the countdown.
            game.Run("click PopUp Yes", "wait 0.5");
            Assert.Contains("text Counter Text: 3", game.Show());

            // The trailing newline matches the bare Pause button and not "Pause Continue" or
            // "Pause Restart".
            UntilShown(game, "button Pause\n");
            // Recording level 0 makes the next menu visit reach level 1 through the "Level 2"
            // button.
            Played(0);
            game.Run("click Pause", "click Pause Menu Button", "wait 5.5", "click Play", "click Game 5", "click Level 2", "wait 5.5");
            UntilShown(game, "button PopUp No");
            game.Run("click PopUp No");
            UntilShown(game, Said + "Pegue o resíduo químico e jogue-o no coletor de químicos.");
            item = Catch(game);
            // Level 1's tutorial starts with a chemical item.
            Assert.Equal(FontesDePoluicaoTipo.Quimico, item.tipoDePoluicao);
            Throw(game, item, To(item));
            UntilShown(game, Said + "Pegue as algas e jogue-as no coletor de algas.");
            Assert.Contains("text #PRF_G5_AlgasE4: Algas, free, at x 4.0 z -2.7", game.Show());
            // A tap shows the skip button for a while.
            game.Run("mouse 100 100 down", "mouse 100 100 up", "click Skip");
            // Skipping clears the tutorial's remaining items at once, before the countdown.
            Assert.Empty(Items());
            UntilShown(game, "text Counter Text");
        }

        [Fact]
        public void TheFreeLevelSpawnsUntilGameOverAndRecordsTheRunOnce()
        {
            // With levels 0 to 2 played, the selection screen shows the free level.
            using var game = Open("Free Level", 0, 1, 2);
            G5 g = Game(game);
            StandAsideUntil(game, "text Game Over Title: Muito Bem!", true);
            // The free level keeps spawning, so more than five items exist in all, counting
            // absorbed ones.
            Assert.True(Object.FindObjectsOfType<FontesPoluicaoObject>().Length > 5);
            Assert.Contains("text Game Over Score: " + g.score.Score, game.Show());
            // Splitting on the level tag and dropping the first piece leaves one piece per
            // occurrence, so exactly one run of level 3 is saved.
            Assert.Single(File.ReadAllText(game.SavePath(0)).Split("<Level>3</Level>").Skip(1));
        }

        [Fact]
        public void PauseMenuContinuesRestartsAndLeaves()
        {
            using TestGame game = Level2();
            // Level2 has already waited for an item to appear.
            FontesPoluicaoObject item = Items()[0];
            game.Run("click Pause");
            Assert.Contains("button Pause Continue", game.Show());
            float x = item.transform.position.x;
            game.Run("wait 1");
            // Paused, the item does not move at all over a second.
            Assert.Equal(x, item.transform.position.x);
            game.Run("click Pause Continue", "wait 0.5");
            Assert.DoesNotContain("button Pause Continue", game.Show());
            // Continuing lets the item drift on along +x.
            Assert.True(item.transform.position.x > x);

            G5 g = Game(game);
            game.Run("click Pause", "click Pause Restart", "wait 0.5");
            // Restart reloads the level, so Find returns a new controller.
            Assert.NotSame(g, Game(game));
            Assert.Contains("text Counter Text", game.Show());
            UntilShown(game, "button Pause\n");
            // After the restart the pause flag is off again.
            Assert.False(TimeController.GamePaused);
            game.Run("click Pause", "click Pause Menu Button", "wait 5.5");
            Assert.Contains("scene SCN_Menu", game.Show());
        }
    
        [Fact]
        public void AHandCatchesOneFreeItemAndTheThrowGoesAgainstTheDrag()
        {
            using TestGame game = Level2();
            G5 g = Game(game);
            // Three items are needed: one to hold, one refused by a full hand, one for the right
            // hand.
            Until(game, () => Items().Length > 2, "three items", "0.1");
            FontesPoluicaoObject[] items = Items();
            items[0].transform.position = g.LeftHand.transform.position;
            game.Run("wait 0.1");
            // Putting an item onto the left hand is enough for the hand to take it.
            Assert.Same(items[0], g.LeftHand.holdedObject);
            items[1].transform.position = g.LeftHand.transform.position;
            game.Run("wait 0.1");
            // A hand that already holds an item leaves a second one free.
            Assert.Equal(State.Free, items[1].CurrentState);
            // Throwing with zero direction and strength only changes the state, so the right hand
            // then ignores the item.
            items[1].Throw(Vector3.zero, 0);
            items[1].transform.position = g.RightHand.transform.position;
            game.Run("wait 0.1");
            Assert.Null(g.RightHand.holdedObject);

            Vector3 pos = items[0].transform.position;
            // Dragging 3 units towards -z, then waiting for the release to take effect.
            game.Run("drag " + Screen(pos) + " " + Screen(pos - Vector3.forward * 3), "wait 0.35");
            Assert.Null(g.LeftHand.holdedObject);
            // The throw goes against the drag at 2 x strength x 0.7, so a 3-unit pull gives (0, 0,
            // 4.2).
            Assert.True(Vector3.Distance(new Vector3(0, 0, 2 * 3 * 0.7f), Velocity(items[0])) < 0.05f);
            items[2].transform.position = g.RightHand.transform.position;
            game.Run("wait 0.1");
            pos = items[2].transform.position;
            // A 15-unit pull to the right.
            game.Run("drag " + Screen(pos) + " " + Screen(pos + Vector3.right * 15), "wait 0.35");
            // The expected velocity uses 12, not 15, so the strength stops at 12: 2 x 12 x 0.7 =
            // 16.8 along -x.
            Assert.True(Vector3.Distance(new Vector3(-2 * 12 * 0.7f, 0, 0), Velocity(items[2])) < 0.05f);
        }

        [Fact]
        public void ReceiversAbsorbOrRefuseAndWallsTurnBounceOrLoseItems()
        {
            using var game = Open("Level 1");
            G5 g = Game(game);
            UntilShown(game, "button PopUp Yes");
            // Yes skips the tutorial of level 0.
            game.Run("click PopUp Yes");
            AnItem(game);
            void Send(FontesPoluicaoObject item, Vector3 from, Vector3 direction)
            {
                item.transform.position = from;
                // Throw takes the direction to pull, like a drag, so the negated direction sends
                // the item along direction at strength 3.
                item.Throw(-direction, 3);
            }
            FontesPoluicaoObject right = Items()[0];
            // The item starts 2 units in front of its own receiver and moves towards it.
            Send(right, To(right) - Vector3.forward * 2, Vector3.forward);
            game.Run("wait 0.5", "click Pause", "wait 1");
            Assert.Equal(State.Absorved, right.CurrentState);
            Vector3 scale = right.transform.localScale;
            // Absorption shrinks the item; mid-way its scale is between 0 and 1.
            Assert.True(scale.x > 0 && scale.x < 1);
            game.Run("wait 1");
            // The shrinking stops while the game is paused.
            Assert.Equal(scale, right.transform.localScale);
            game.Run("click Pause Continue", "wait 1");
            // Unity's truth test is false once the absorbed item is destroyed.
            Assert.False(right);
            Assert.Equal(1, g._objectsDestroyed);

            AnItem(game);
            FontesPoluicaoObject wrong = Items()[0];
            // The same approach, aimed at a receiver for another type.
            Send(wrong, To(wrong, false) - Vector3.forward * 2, Vector3.forward);
            game.Run("wait 0.6");
            Assert.Equal(1f, g.GetHealth);
            // A refused item goes back to Free and costs no health.
            Assert.Equal(State.Free, wrong.CurrentState);
            // The refusal sends it back towards -z.
            Assert.True(Velocity(wrong).z < 0);
            game.Run("wait 2");
            // After two seconds it drifts along +x at 1.2 again, its free speed.
            Assert.Equal(new Vector3(1.2f, 0, 0), Velocity(wrong));

            // Thrown left at the left wall (x -9), it should come back.
            Send(wrong, new Vector3(-9, 0, 0), Vector3.left);
            game.Run("wait 0.3");
            Assert.Equal(State.Throwed, wrong.CurrentState);
            // The wall turns it round at the same strength of 3, and it stays in the Throwed
            // state.
            Assert.Equal(new Vector3(3, 0, 0), Velocity(wrong));
            // Thrown right at the right wall (x 9), it is lost.
            Send(wrong, new Vector3(9, 0, 0), Vector3.right);
            game.Run("wait 0.3");
            Assert.Equal(State.Absorved, wrong.CurrentState);
            // A lost item is absorbed at a cost of 0.1 health and still counts in
            // _objectsDestroyed.
            Assert.Equal(0.9f, g.GetHealth, 3);
            Assert.Equal(2, g._objectsDestroyed);
        }
    }
}
