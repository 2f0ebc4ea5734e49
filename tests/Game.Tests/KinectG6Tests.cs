/*
 * Plays game 6 by pointing the right arm at screen positions and opening or closing the right hand
 * through host commands. Point turns an object's screen position into a wrist half a metre from a
 * fixed shoulder. Carry chains two of those with a close and an open. Holders reads the
 * controller's private holder lists by reflection, so the tests can check tanks and slots and
 * choose among them. Open restarts the host with the Kinect flag, records earlier levels of game 6
 * and seeds the random numbers before entering a level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// G6 Tratamento Biológico on the Kinect version: level 2 won with the hand, the level-0 tutorial's Kinect
    /// steps; then the raycaster's enter, exit and down from the hand.
    /// </summary>
    [Collection("Game")]
    public class KinectG6Tests
    {
        /// <summary>
        /// Reads a private instance field by its name; a wrong name fails with a null reference.
        /// </summary>
        static List<TratBioObjectHolder> Holders(G6TratamentoBiologicoController g, string field) =>
            (List<TratBioObjectHolder>)g.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(g);

        static void Until(TestGame game, Func<bool> done, string what)
        {
            // At most 400 half-second waits, which is 200 s of game time.
            for (int i = 0; i < 400 && !done(); i++) game.Run("wait 0.5");
            Assert.True(done(), what);
        }

        /// <summary>
        /// With --kinect, the right hand chosen, a new player with the given levels of game 6 played opens LEVEL.
        /// </summary>
        static TestGame Open(string level, params int[] played)
        {
            var game = new TestGame();
            GameHost.Start(game.DataDir, true, "SCN_Menu");
            game.Run("joint SpineBase 0 0 2", "joint SpineShoulder 0 0.5 2", "joint Head 0 0.7 2", "joint WristLeft -0.2 0 2",
                "joint WristRight 0.3 0.95 2", "wait 1.1");
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0");
            foreach (int done in played)
                UserController.Current.Games[5].Performances.Add(new PerformanceData { Game = 5, Level = done, Performance = 0.9f, Stars = 3 });
            UnityEngine.Random.InitState(6);
            game.Run("click Play", "click Game 6", "click " + level, "wait 5.5");
            return game;
        }

        /// <summary>The right arm pointing the cursor at the object's screen point, then SECONDS for the cursor to get there.</summary>
        static void Point(TestGame game, Component target, float seconds = 0.8f)
        {
            // Gives the object's pixel position, with y counted up from the bottom of the screen.
            Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
            // Maps x across 1920 pixels to dx from -0.1 to 0.6, and y across 1080 to dy from -0.6
            // to 0. dz completes a unit vector pointing toward the sensor. The screen centre gives
            // dx 0.25, dy -0.3 and dz -√0.8475 ≈ -0.92.
            float dx = -0.1f + 0.7f * p.x / 1920, dy = -0.6f + 0.6f * p.y / 1080, dz = -(float)Math.Sqrt(1 - dx * dx - dy * dy);
            string wrist = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", 0.2f + 0.5f * dx, 0.45f + 0.5f * dy, 2 + 0.5f * dz);
            // The elbow is placed on the shoulder, so the whole arm is one straight 0.5 m line.
            // The hand sits on the wrist.
            game.Run("joint ShoulderRight 0.2 0.45 2", "joint ElbowRight 0.2 0.45 2", "joint WristRight " + wrist, "joint HandRight " + wrist,
                "wait " + seconds.ToString(CultureInfo.InvariantCulture));
        }

        static void Carry(TestGame game, TratBioObjectHolder from, TratBioObjectHolder to)
        {
            Point(game, from);
            // The hand closes over the source, stays closed while it is pointed at the
            // destination, and opens there.
            game.Run("hand Right Closed", "wait 0.1");
            Point(game, to);
            game.Run("hand Right Open", "wait 0.1");
        }

        [Fact]
        public void Level2IsWonByCarryingPlantsWithAClosedHand()
        {
            // With levels 0 and 1 recorded, the Level 3 button opens level 2.
            using var game = Open("Level 3", 0, 1);
            Assert.Contains("Kinect - (Game:6//Level:3)", game.Log);
            var g = game.Find<G6TratamentoBiologicoController>();
            // Tanks come from _divHolders and plant slots from _hudHolders.
            List<TratBioObjectHolder> tanks = Holders(g, "_divHolders"), slots = Holders(g, "_hudHolders");
            Until(game, () => tanks.Any(x => x.isDirty), "dirt");
            TratBioObjectHolder tank = tanks.First(x => x.isDirty);
            TratBioPlant plant = slots[0].GetComponentInChildren<TratBioPlant>();

            // Closed over the plant, the hand lifts it and it follows the hand.
            Point(game, slots[0]);
            game.Run("hand Right Closed", "wait 0.1");
            Vector3 lifted = plant.transform.position;
            Point(game, tank);
            Assert.False(slots[0].hasPlant);
            // The plant has moved more than 3 units from where it was lifted.
            Assert.True(Vector3.Distance(lifted, plant.transform.position) > 3);
            Assert.Matches("text Kinect Hand: at \\d+ \\d+, closed, over " + tank.name + ", holding " + plant.name, game.Show());
            game.Run("hand Right Open", "wait 0.5");
            // Dropped on the dirty tank, the plant stays there and that tank's liquid starts
            // cleaning.
            Assert.True(tank.hasPlant && tank.GetComponentInChildren<TratBioDejLiquido>().isCleaning);

            Until(game, () =>
            {
                // ToList takes a snapshot because each Carry changes which holders have plants.
                // The source is a plant in a clean tank first, then one from a slot.
                foreach (TratBioObjectHolder dirty in tanks.Where(x => x.isDirty && !x.hasPlant).ToList())
                {
                    TratBioObjectHolder from = tanks.Where(x => !x.isDirty).Concat(slots).FirstOrDefault(x => x.hasPlant);
                    // No carry is tried while the game is paused; the loop waits and tries again.
                    if (from != null && !TimeController.GamePaused) Carry(game, from, dirty);
                }
                return game.Find<CanvasVictory>() != null;
            }, "the victory screen");
            Assert.Contains("text Victory Score: " + g.score.Score, game.Show());
            // The save file records level 2 for the new player.
            Assert.Contains("<Level>2</Level>", File.ReadAllText(System.IO.Path.Combine(game.DataDir, "Data", "Save", "000_UserData.xml")));
        }

        [Fact]
        public void TheTutorialSoilsTank6AndEscapeEndsItWithTheTankCleanAndTheGameRunning()
        {
            using var game = Open("Level 1");
            var g = game.Find<G6TratamentoBiologicoController>();
            List<TratBioObjectHolder> tanks = Holders(g, "_divHolders");
            // Answering No at the skip question runs the tutorial.
            Until(game, () => game.Show().Contains("button PopUp Yes"), "the skip question");
            game.Run("click PopUp No");
            Until(game, () => tanks[6].isDirty, "the polluted tank");
            Assert.Contains("text Dialogue Text: Veja: este tanque está poluído.", game.Show());
            // Only tank 6 is soiled; tank 8 stays clean.
            Assert.False(tanks[8].isDirty);

            // The hand is held back while the tutorial runs.
            Point(game, tanks[6], 1);
            Assert.Null(g.CurrentHolder);

            game.Run("key Escape", "wait 6");
            // After Escape, tank 6 is clean again and the game is running.
            Assert.False(tanks[6].isDirty);
            Assert.False(TimeController.GamePaused);
            Assert.DoesNotContain("Dialogue Text", game.Show());
            Point(game, tanks[6]);
            // Once the tutorial has ended, the hand reaches holders again.
            Assert.Same(tanks[6], g.CurrentHolder);
        }

        [Fact]
        public void TheHandEntersAndLeavesHoldersAndOnlyClosingOverAPlantPicksItUp()
        {
            using var game = Open("Level 1");
            var g = game.Find<G6TratamentoBiologicoController>();
            List<TratBioObjectHolder> tanks = Holders(g, "_divHolders"), slots = Holders(g, "_hudHolders");
            Until(game, () => game.Show().Contains("button PopUp Yes"), "the skip question");
            // Answering Yes skips the tutorial.
            game.Run("click PopUp Yes", "wait 4");

            Point(game, slots[0]);
            Assert.Same(slots[0], g.CurrentHolder);
            // Pointing at the HUD itself leaves the hand over no holder.
            Point(game, g.trnHUD);
            Assert.Null(g.CurrentHolder);

            // Closed elsewhere and brought over the plant, the hand picks nothing up.
            game.Run("hand Right Closed", "wait 0.1");
            Point(game, slots[0]);
            Assert.True(slots[0].hasPlant);

            // Opened and closed over it, it lifts the plant; opened over a tank with a plant, it puts it back.
            game.Run("hand Right Open", "wait 0.1", "hand Right Closed", "wait 0.1");
            Assert.False(slots[0].hasPlant);
            Point(game, slots[1]);
            game.Run("hand Right Open", "wait 0.1");
            // The plant went back to the first slot, while the second still has its own.
            Assert.True(slots[0].hasPlant && slots[1].hasPlant);
            Carry(game, slots[0], tanks[4]);
            // Carry moves the plant from the first slot into tank 4.
            Assert.True(tanks[4].hasPlant && !slots[0].hasPlant);
        }
    }
}
