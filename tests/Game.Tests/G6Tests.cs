/*
 * Tests game 6, where the player drags plants from slots or clean tanks onto dirty tanks while
 * solids cross the rows. A test enters a level through OpenLevel, reads and writes the
 * controller's private fields by reflection and sends mouse commands at screen points parsed from
 * Show. Play repeats the player's move, loading each dirty tank that has no plant with a plant
 * from a slot or a clean tank, until a condition holds. Several tests zero counters or damage
 * through Set so that only the objects they launch themselves change the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// G6 Tratamento Biológico: the tanks' jobs from the start command, then the rules they rest on.
    /// </summary>
    [Collection("Game")]
    public class G6Tests
    {
        /// <summary>
        /// Instance fields of any access level, so private fields such as _divHolders can be
        /// reached.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// GetField returns null for an unknown name, so a misspelt field ends in a
        /// NullReferenceException, not a silent pass.
        /// </summary>
        static void Set(object owner, string field, object value) => owner.GetType().GetField(field, Fields).SetValue(owner, value);

        static List<TratBioObjectHolder> Tanks(G6TratamentoBiologicoController g) => Get<List<TratBioObjectHolder>>(g, "_divHolders");
        static List<TratBioObjectHolder> Slots(G6TratamentoBiologicoController g) => Get<List<TratBioObjectHolder>>(g, "_hudHolders");
        /// <summary>
        /// Passing true includes an inactive dirt object, so a clean tank still returns its liquid.
        /// </summary>
        static TratBioDejLiquido Dirt(TratBioObjectHolder tank) => tank.GetComponentInChildren<TratBioDejLiquido>(true);

        static TestGame Open(string level, params int[] played) => OpenLevel(6, level, played);

        // Where show puts the object: "X Y".
        static string At(TestGame game, string name)
        {
            // Show reports "object NAME at X Y"; the name is escaped and the two signed integers
            // are captured together. A missing object fails with the name as message.
            Match m = Regex.Match(game.Show(), "object " + Regex.Escape(name) + " at (-?\\d+ -?\\d+)");
            Assert.True(m.Success, name);
            return m.Groups[1].Value;
        }

        static void Drag(TestGame game, string from, string to)
        {
            string a = At(game, from), b = At(game, to);
            // Press, move and release as three commands, so the game sees a whole drag between the
            // two objects.
            game.Run("mouse " + a + " down", "mouse " + b, "mouse " + b + " up");
        }

        /// <summary>
        /// Plays as a player does: a plant from a slot, or from a clean tank, onto each dirty tank without one.
        /// </summary>
        static void Play(TestGame game, G6TratamentoBiologicoController g, Func<bool> done, string what)
        {
            Until(game, () =>
            {
                // ToList takes the dirty, plantless tanks before any drag, since each drag changes
                // hasPlant.
                foreach (TratBioObjectHolder tank in Tanks(g).Where(x => x.isDirty && !x.hasPlant).ToList())
                {
                    // Slots are searched before tanks, and the source is looked up again for each
                    // target, so a plant just moved is not picked twice. With no plant free, the
                    // tank waits for the next round.
                    TratBioObjectHolder from = Slots(g).Concat(Tanks(g)).FirstOrDefault(x => x.hasPlant && !x.isDirty);
                    if (from != null) Drag(game, from.name, tank.name);
                }
                // The condition is checked after the drags of each round.
                return done();
            }, what);
        }

        [Fact]
        public void Level2CleansThreeStagesWhileSolidsCrossThenWinsWithScoreStarsAndTheSavedResult()
        {
            using var game = Open("Level 3", 0, 1);
            Assert.Contains("text Counter Text: 3", game.Show());
            var g = game.Find<G6TratamentoBiologicoController>();
            Until(game, () => Tanks(g).Any(x => x.isDirty), "dirt");
            TratBioObjectHolder tank = Tanks(g).First(x => x.isDirty);
            TratBioDejLiquido dirt = Dirt(tank);
            // The first HUD slot holds the first plant.
            Drag(game, "#HUD3D_L0", tank.name);
            game.Run("wait 1");
            // After one second of cleaning, the dirt is below 0.7.
            Assert.True(dirt.isCleaning && dirt.health < 0.7f);
            // The state text gives the tank's name, ID and row, then the dirt percentage and the
            // plant.
            Assert.Contains("text State: " + tank.name + ": tank " + tank.ID + ", row ", game.Show());
            Assert.Contains("% cleaning, plant PRF_G6_Planta0", game.Show());

            // Lifted, the plant stops cleaning; released over no tank it goes back.
            game.Run("mouse " + At(game, tank.name) + " down", "mouse 960 400", "wait 0.5");
            // Health of the dirt at the moment the plant was lifted.
            float held = dirt.health;
            Assert.False(dirt.isCleaning || tank.hasPlant);
            game.Run("mouse 960 400 up");
            // Dirt does not change while the plant is lifted.
            Assert.Equal(held, dirt.health);
            Assert.True(tank.hasPlant && dirt.isCleaning);

            // levelStage counts the stages cleared; the third ends on the end dialogue.
            Play(game, g, () => Get<int>(g, "levelStage") == 1, "stage 1");
            Play(game, g, () => Get<int>(g, "levelStage") == 2, "stage 2");
            Play(game, g, () => game.Show().Contains("text Dialogue Text: O tratamento biológico funciona!"), "the end dialogue");
            UntilShown(game, "text Victory Score");
            Assert.Contains("text Victory Score: " + g.score.Score, game.Show());
            Assert.InRange(g.score.Stars, 1, 3);
            // Level 2 offers no Next button after the win.
            Assert.DoesNotContain("button Victory Next", game.Show());

            string save = File.ReadAllText(game.SavePath(0));
            Assert.Contains("<Level>2</Level>", save);
            // The save keeps both the level and the score.
            Assert.Contains("<Score>" + g.score.Score + "</Score>", save);
            game.Run("click Victory Menu", "wait 5.5");
            Assert.Contains("button Free Level", game.Show());
            // The selection screen's third button shows as many filled-star sprites as the level's
            // stars.
            Assert.Equal(g.score.Stars, game.Find<MenuScreenLevelSelection>().btLevel[2].btn.Stars.Count(x => x.sprite.name == "TEX_Menu_Icone_Estrela_2"));
        }

        [Fact]
        public void DirtLeftAloneDrainsHealthToTheGameOverScreen()
        {
            using var game = Open("Level 3", 0, 1);
            var g = game.Find<G6TratamentoBiologicoController>();
            // Waits until exactly two tanks are dirty, so the drain is known.
            Until(game, () => Tanks(g).Count(x => x.isDirty) == 2, "two dirty tanks");
            float before = g.GetHealth;
            game.Run("wait 1");
            // Each dirty tank drains damagePerLiquidDirtyPerSecondMobile per second: two tanks for
            // one second cost twice that.
            Assert.Equal(before - 2 * g.damagePerLiquidDirtyPerSecondMobile, g.GetHealth, 3);

            // Dropping health to 0.02 through reflection lets the drain reach zero quickly.
            Set(g, "Health", 0.02f);
            UntilShown(game, "text Game Over Title: Fim de jogo");
            Assert.Equal(0, g.GetHealth);
            // At game over the controller's object is switched off.
            Assert.False(g.gameObject.activeSelf);
        }

        [Fact]
        public void NaoPlaysTheLevel0TutorialSimAndSkipGoToTheCountdownAndLevel1HasItsOwn()
        {
            using var game = Open("Level 1");
            UntilShown(game, "text PopUp Message: Você deseja pular o tutorial?");
            game.Run("click PopUp No");
            UntilShown(game, "text Dialogue Text: Veja: este tanque está poluído.");
            // The tutorial dirties tank 8, in row 2, fully, with no plant.
            UntilShown(game, "text State: #Div08: tank 8, row 2, dirt 100%, no plant");
            UntilShown(game, "text Counter Text: 3");
            var g = game.Find<G6TratamentoBiologicoController>();
            Until(game, () => !GameController.IsOnDialoge, "the game");
            // After the tutorial the level starts with one dirty spot.
            Assert.Equal(1, Get<int>(g, "_spotsDirty"));

            // The last stage: its end dialogue's Skip shows the result and starts no new countdown.
            Set(g, "levelStage", 2);
            // "Os" is the start of the end dialogue's text.
            Play(game, g, () => game.Show().Contains("text Dialogue Text: Os"), "the end dialogue");
            game.Run("click Skip", "wait 4");
            Assert.Contains("text Victory Score", game.Show());
            // Skipping that dialogue shows the result at once and no countdown.
            Assert.DoesNotContain("Counter Text", game.Show());

            game.Run("click Victory Restart", "wait 5.5");
            UntilShown(game, "button PopUp Yes");
            game.Run("click PopUp Yes");
            // Restarting from the victory screen asks about the tutorial again; yes goes to the
            // countdown.
            Assert.Contains("text Counter Text: 3", game.Show());

            UntilShown(game, "text Health");
            game.Run("click Pause", "click Pause Restart", "wait 5.5");
            UntilShown(game, "button PopUp No");
            // No starts the tutorial; Skip half a second in goes to the countdown.
            game.Run("click PopUp No", "wait 0.5", "click Skip");
            Assert.Contains("text Counter Text: 3", game.Show());
            // Skipping leaves no tutorial dirt on the board.
            Assert.DoesNotContain("dirt", game.Show());

            UntilShown(game, "text Health");
            game.Run("click Pause", "click Pause Menu Button", "wait 5.5", "click Level 2", "wait 5.5");
            UntilShown(game, "button PopUp No");
            game.Run("click PopUp No");
            UntilShown(game, "text Dialogue Text: Agora a sujeira aparece em mais tanques ao mesmo tempo.");
            game.Run("click Skip");
            // Level 1's own tutorial can be skipped straight to the countdown as well.
            Assert.Contains("text Counter Text: 3", game.Show());
        }

        [Fact]
        public void TheFreeLevelKeepsDirtAndSolidsComingUntilGameOverAndRecordsTheRun()
        {
            using var game = Open("Free Level", 0, 1, 2);
            var g = game.Find<G6TratamentoBiologicoController>();
            // Both dirt and a moving solid are needed before the counters are checked.
            Until(game, () => Tanks(g).Any(x => x.isDirty) && Get<int>(g, "_solidsActive") > 0, "dirt and a solid");
            TratBioObjectHolder tank = Tanks(g).First(x => x.isDirty);
            Drag(game, "#HUD3D_L0", tank.name);
            Until(game, () => !tank.isDirty, "a cleaned tank");
            // After a cleaning, the free level's counters are back to their full counts.
            Assert.Equal(g.NumberOfDirty, Get<int>(g, "_spotsToClear"));
            Assert.Equal(g.NumberOfSolids, Get<int>(g, "_solidsToGo"));
            // The free level never moves past stage 0.
            Assert.Equal(0, Get<int>(g, "levelStage"));

            Set(g, "Health", 0.02f);
            UntilShown(game, "text Game Over Title: Muito Bem!");
            Assert.Contains("text Game Over Score: " + g.score.Score, game.Show());
            // The free level's game over has no Next button.
            Assert.DoesNotContain("button Game Over Next", game.Show());
            // Exactly one run of level 3 is saved.
            Assert.Single(Regex.Matches(File.ReadAllText(game.SavePath(0)), "<Level>3</Level>"));
        }

        [Fact]
        public void PauseButtonStopsTheBoardAndContinuesRestartsAndLeaves()
        {
            using var game = Open("Level 3", 0, 1);
            var g = game.Find<G6TratamentoBiologicoController>();
            Until(game, () => Get<int>(g, "_solidsActive") > 0, "a solid");
            // The pool keeps inactive solids, so only an active one is taken.
            TratBioDejSolido solid = UnityEngine.Object.FindObjectsOfType<TratBioDejSolido>().First(x => x.gameObject.activeSelf);
            game.Run("click Pause");
            Assert.Contains("button Pause Continue", game.Show());
            Vector3 at = solid.transform.position;
            float health = g.GetHealth;
            game.Run("wait 2");
            Assert.Equal(at, solid.transform.position);
            // Paused, neither the solid nor health changes over two seconds.
            Assert.Equal(health, g.GetHealth);
            game.Run("click Pause Continue", "wait 0.5");
            Assert.NotEqual(at, solid.transform.position);

            game.Run("click Pause", "click Pause Restart", "wait 0.5");
            Assert.Contains("text Counter Text: 3", game.Show());
            // Restart destroys the old controller, which Unity's truth test reports as false.
            Assert.False(g);
            UntilShown(game, "text Health");
            game.Run("click Pause", "click Pause Menu Button", "wait 5.5");
            Assert.Contains("scene SCN_Menu", game.Show());
        }

        [Fact]
        public void CleaningRunsOnGameTimeAndReportsOnceAtZero()
        {
            using var game = Open("Level 3", 0, 1);
            var g = game.Find<G6TratamentoBiologicoController>();
            Until(game, () => !GameController.IsOnDialoge, "the game");
            // A clean tank gets dirt set by hand, so the cleaning starts from a known value.
            TratBioObjectHolder tank = Tanks(g).First(x => !x.isDirty);
            TratBioDejLiquido dirt = Dirt(tank);
            // Activate sets the dirt's health to 0.5.
            dirt.Activate(0.5f);
            dirt.SetCleaning(true);
            // With game time paused, cleaning leaves health at 0.5.
            g.TimeManager.SetPause(true, false);
            game.Run("wait 1");
            Assert.Equal(0.5f, dirt.health);

            int toClear = Get<int>(g, "_spotsToClear");
            g.TimeManager.SetPause(false, false);
            game.Run("wait 1");
            // One second of game time lowers the dirt by cleaningPerSecond.
            Assert.Equal(0.5f - dirt.cleaningPerSecond, dirt.health, 2);
            Until(game, () => !tank.isDirty, "clean", "0.1");
            // Cleaning switches off when the dirt reaches zero.
            Assert.False(dirt.isCleaning);
            dirt.SetCleaning(true);
            game.Run("wait 1");
            // Turning cleaning on again over clean dirt does not report a second time, so
            // _spotsToClear fell by exactly one.
            Assert.Equal(toClear - 1, Get<int>(g, "_spotsToClear"));
        }

        [Fact]
        public void ASolidMeetingAPlantOnItsRowCostsHealthOneCrossingPassesAndEachFreesItsLaneOnce()
        {
            using var game = Open("Level 3", 0, 1);
            var g = game.Find<G6TratamentoBiologicoController>();
            Until(game, () => !GameController.IsOnDialoge, "the game");
            // With no solids or spots left to send and no liquid drain, only the two launched
            // solids can change health.
            Set(g, "_solidsToGo", 0);
            Set(g, "_spotsToClear", 0);
            g.damagePerLiquidDirtyPerSecondMobile = 0;
            Until(game, () => Get<int>(g, "_solidsActive") == 0, "no solid");

            var lines = Get<List<G6TratamentoBiologicoController.AreaLines>>(g, "_areaLines");
            var pool = Get<TratBioDejSolidoPool>(g, "_solidObjPool");
            TratBioDejSolido Launch(int lane)
            {
                // Launch does what a spawn does here: it marks the lane, counts the solid as
                // active and places a pool item on the lane.
                lines[lane].ocuppied = true;
                Set(g, "_solidsActive", Get<int>(g, "_solidsActive") + 1);
                TratBioDejSolido item = pool.GetItem();
                Assert.False(item.gameObject.activeSelf);
                item.Set(lane, lines[lane].position, lines[lane].inverted);
                return item;
            }
            // Lane 0 crosses row 0 from the right, lane 5 row 2 from the left; a plant stands on row 0's last tank.
            TratBioObjectHolder tank = Tanks(g).Where(x => Mathf.Abs(x.transform.localPosition.z - lines[0].position.z) < 0.01f).Last();
            // Putting the first plant on that tank sets it in lane 0's way.
            Get<List<TratBioPlant>>(g, "_plantas")[0].SetHolder(tank);
            float health = g.GetHealth;
            TratBioDejSolido hit = Launch(0), pass = Launch(5);
            Until(game, () => !hit.gameObject.activeSelf && !pass.gameObject.activeSelf, "both ended", "0.1");
            // Only one collision's damage is lost, so the solid on row 2 hit nothing.
            Assert.Equal(health - g.damagePerSolidDirtyPerCollisionMobile, g.GetHealth, 4);
            // The solid that hit the plant ended beyond the tank's x.
            Assert.True(hit.transform.localPosition.x > tank.transform.localPosition.x);
            // The passing solid got at least to the mirror of its starting x.
            Assert.True(pass.transform.localPosition.x >= -lines[5].position.x);
            game.Run("wait 1");
            Assert.Equal(0, Get<int>(g, "_solidsActive"));
            // Each finished solid freed its lane, and no lane stays marked.
            Assert.DoesNotContain(lines, x => x.ocuppied);
            // Both solids went back to the pool, which hands one of them out again.
            Assert.Contains(pool.GetItem(), new[] { hit, pass });
        }

        [Fact]
        public void ThePointerMakesTheTankUnderItTheDropTargetThroughSolidsAndLeavingClearsIt()
        {
            using var game = Open("Level 3", 0, 1);
            var g = game.Find<G6TratamentoBiologicoController>();
            TratBioObjectHolder tank = Tanks(g)[4];
            // Moving the pointer over a tank makes it the drop target.
            game.Run("mouse " + At(game, tank.name));
            Assert.Same(tank, g.CurrentHolder);
            // A solid held still over the tank, on the layer rays skip.
            g.TimeManager.SetPause(true, false);
            TratBioDejSolido solid = Get<TratBioDejSolidoPool>(g, "_solidObjPool").GetItem();
            solid.Set(0, Vector3.zero, false);
            solid.transform.position = tank.transform.position + Vector3.up;
            game.Run("mouse 960 400", "mouse " + At(game, tank.name));
            // Rays skip the solid's layer, so the tank under it is still found.
            Assert.Same(tank, g.CurrentHolder);
            game.Run("mouse 960 400");
            // Leaving every tank clears the drop target.
            Assert.Null(g.CurrentHolder);
        }
    }
}
