/*
 * Drives the menus in the Kinect mode through made-up skeleton joints. Each test starts a run,
 * feeds joint lines and waits through TestGame.Run, then reads the Show text and parses its cursor
 * line. Aim turns a target pixel into shoulder, elbow, wrist and hand joints, so a test can place
 * the cursor without working out the arm maths itself. The tests read static game state such as
 * TimeController.GamePaused directly, and they run in the Game collection, which has
 * parallelization turned off.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Kinect version (--kinect): the select-hand screen, the hand cursor and its clicks, the pause
    /// pose; the jobs from the start command, then the rules they rest on.
    /// </summary>
    [Collection("Game")]
    public class KinectMenuTests
    {
        /// <summary>
        /// Starts a normal TestGame run and then calls GameHost.Start again on the same data
        /// folder, this time with true as the second argument where TestGame's constructor passes
        /// false.
        /// </summary>
        static TestGame Kinect(string scene = "SCN_Menu")
        {
            var game = new TestGame(scene);
            GameHost.Start(game.DataDir, true, scene);
            return game;
        }

        /// <summary>A body standing 2 m from the sensor, its hands down.</summary>
        static readonly string[] Body = { "joint SpineBase 0 0 2", "joint SpineShoulder 0 0.5 2", "joint Head 0 0.7 2",
            "joint WristLeft -0.2 0 2", "joint WristRight 0.2 0 2" };

        /// <summary>
        /// Invariant culture keeps the decimal point as "." in joint commands and messages,
        /// whatever the machine locale.
        /// </summary>
        static string F(string format, params object[] values) => string.Format(CultureInfo.InvariantCulture, format, values);

        /// <summary>
        /// One arm pointing the cursor at pixel (x, y): the elbow at the shoulder, the wrist and hand LENGTH
        /// metres from it, toward the sensor (z less) and the point.
        /// </summary>
        static string[] Aim(float x, float y, string side = "Right", float length = 0.5f, float z = 2)
        {
            // Maps the pixel to a unit direction: x from 0 to 1920 gives dx from -0.1 to 0.6, y
            // from 0 to 1080 gives dy from -0.6 to 0, and dz takes the negative root. On the
            // screen dx²+dy² is at most 0.72, so the root stays real. For (1500, 300): dx≈0.447,
            // dy≈-0.433, dz≈-0.783.
            float dx = -0.1f + 0.7f * x / 1920, dy = -0.6f + 0.6f * y / 1080, dz = -(float)Math.Sqrt(1 - dx * dx - dy * dy);
            // Shoulders sit 0.2 m to each side of the spine, matching the wrists in Body.
            float sx = side == "Right" ? 0.2f : -0.2f;
            string shoulder = F("{0} 0.45 {1}", sx, z);
            // The wrist is the shoulder plus length × direction. For (1500, 300) with the defaults
            // that is about (0.423, 0.233, 1.609).
            string wrist = F("{0} {1} {2}", sx + length * dx, 0.45f + length * dy, z + length * dz);
            return new[] { "joint Shoulder" + side + " " + shoulder, "joint Elbow" + side + " " + shoulder,
                "joint Wrist" + side + " " + wrist, "joint Hand" + side + " " + wrist };
        }

        static (float x, float y, string hand, float fill) Cursor(TestGame game)
        {
            // A missing cursor line fails the test here, so calling Cursor on its own asserts that
            // a cursor is shown.
            Match m = Regex.Match(game.Show(), @"cursor at (\S+) (\S+), hand (\w+), fill (\S+)");
            Assert.True(m.Success, "no cursor shown");
            float N(int i) => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture);
            return (N(1), N(2), m.Groups[3].Value, N(4));
        }

        static void AssertCursorAt(TestGame game, float x, float y)
        {
            var c = Cursor(game);
            // Allows 3 pixels of error on each axis.
            Assert.True(Math.Abs(c.x - x) <= 3 && Math.Abs(c.y - y) <= 3, F("cursor at {0} {1}, not {2} {3}", c.x, c.y, x, y));
        }

        /// <summary>The right hand held above the head until the user selection opens, then the arm rests.</summary>
        static void ChooseRightHand(TestGame game)
        {
            game.Run(Body);
            // The wrist at 0.95 is above the Head joint at 0.7. Held for 1.1 s it fills the bar,
            // which the first test shows at about half after 0.5 s.
            game.Run("joint WristRight 0.3 0.95 2", "wait 1.1");
            game.Run(Aim(1500, 300));
            game.Run("wait 0.5");
        }

        [Fact]
        public void RaisingOneHandAboveTheHeadFillsItsBarAndChoosesItForTheCursor()
        {
            using var game = Kinect();
            game.Run(Body);
            game.Run("joint WristRight 0.3 0.95 2", "wait 0.5");
            // Half a second into the hold, the bar reads 0.4x or 0.5x and is marked as raised.
            Assert.Matches(@"bar Right Hand Selection: 0\.[45]\d \(raised\)", game.Show());

            // At 0.8 the wrist is still above the Head joint at 0.7, yet the bar is expected back
            // at 0.00.
            game.Run("joint WristRight 0.3 0.8 2", "wait 0.1");
            Assert.Contains("bar Right Hand Selection: 0.00\n", game.Show());

            // The left wrist held up for 1.1 s, while the right stays at 0.8, picks the left hand:
            // both the flag and the cursor line switch to left.
            game.Run("joint WristLeft -0.3 0.95 2", "wait 1.1");
            Assert.Contains("text User Selection Title", game.Show());
            Assert.False(game.Find<UserController>().UsingRightHand);
            Assert.Equal("left", Cursor(game).hand);
        }

        [Fact]
        public void TheCursorFollowsTheHandAHeldButtonClicksAndThePlayerIsSavedInTheDataFolder()
        {
            using var game = Kinect();
            ChooseRightHand(game);
            game.Run("wait 1");
            AssertCursorAt(game, 1500, 300);

            // Holding the hand at (960, 120) for 1.5 s clicks whatever is there, and this opens
            // the player form.
            game.Run(Aim(960, 120));
            game.Run("wait 1.5");
            Assert.Contains("field Name", game.Show());

            game.Run("type Name Ana", "type Age 10", "type School E", "type Year 5", "click Save");
            // In this mode the save file is under a Data folder inside DataDir, and
            // SaveDataUserPath must start with DataDir.
            Assert.True(File.Exists(System.IO.Path.Combine(game.DataDir, "Data", "Save", "000_UserData.xml")));
            Assert.StartsWith(game.DataDir, UserController.SaveDataUserPath);
            Assert.Contains("button #UserButton_0", game.Show());
        }

        [Fact]
        public void RaisingBothHandsPausesG4AndTheCursorChoosesContinueThenMenu()
        {
            using var game = Kinect();
            ChooseRightHand(game);
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0", "click Play", "click Game 4", "click Level 1", "wait 5.5", "click Skip", "click PopUp Yes", "wait 4");
            Assert.Contains("Kinect - (Game:4//Level:1)", game.Log);
            Assert.False(TimeController.GamePaused);

            // Both wrists above the head pause the game within 0.1 s.
            string[] raise = { "joint WristLeft -0.3 0.95 1.52", "joint WristRight 0.3 0.95 1.52", "wait 0.1" };
            game.Run(raise);
            Assert.True(TimeController.GamePaused);
            Assert.Contains("button Pause Continue at 960 340", game.Show());
            // Calling Cursor here checks that pausing brings the cursor up.
            Cursor(game);

            // Holding on Continue for 1.5 s resumes the game and hides the cursor again.
            game.Run(Aim(960, 340));
            game.Run("wait 1.5");
            Assert.False(TimeController.GamePaused);
            Assert.DoesNotContain("cursor at", game.Show());

            game.Run(raise);
            game.Run(Aim(960, 140));
            game.Run("wait 1.5");
            Assert.Contains("text Loading Tip", game.Show());
            // The hand held still on the level selection clicks nothing.
            game.Run("wait 8");
            Assert.Contains("button Level 1 at 960 780", game.Show());
        }

        [Fact]
        public void TheIntroRunsToTheMenuAndALostBodyLeavesTheCursorWhereItWas()
        {
            using var game = Kinect("SCN_Introducao");
            game.Run(Body);
            game.Run(Aim(1500, 300));
            game.Run("wait 1.5");
            AssertCursorAt(game, 1500, 300);

            // With the body gone for a second, the cursor stays at its last point.
            game.Run("body off", "wait 1");
            AssertCursorAt(game, 1500, 300);
            Assert.Contains("text Dialogue Text", game.Show());
            // Escape leaves the intro. After the 5.5 s load the menu opens on the hand selection
            // again.
            game.Run("key Escape", "wait 5.5");
            string screen = game.Show();
            Assert.Contains("scene SCN_Menu", screen);
            Assert.Contains("bar Right Hand Selection", screen);
        }

        [Fact]
        public void ALoneHandAboveTheWaistDrivesTheCursorElseTheChosenHand()
        {
            using var game = Kinect();
            ChooseRightHand(game);

            // The right hand below the waist (halfway up the spine), the left above it: the left leads.
            game.Run(Aim(480, 200));
            // For (1400, 800) the left wrist y is about 0.45 - 0.5 × 0.156 ≈ 0.37, which is above
            // 0.25.
            game.Run(Aim(1400, 800, "Left"));
            game.Run("wait 1.5");
            AssertCursorAt(game, 1400, 800);

            // Both above: the chosen hand.
            game.Run(Aim(480, 900));
            game.Run("wait 1.5");
            AssertCursorAt(game, 480, 900);
        }

        [Fact]
        public void TheCursorIsTheWristAgainstItsShoulderOverTheArmLengthClampedToTheScreen()
        {
            using var game = Kinect();
            ChooseRightHand(game);

            // The same arm a metre further from the sensor, or longer, points at the same place.
            game.Run(Aim(480, 270, z: 3, length: 0.7f));
            game.Run("wait 1.5");
            AssertCursorAt(game, 480, 270);

            // Beyond the area (right of and above the shoulder) the cursor stops at the corner.
            game.Run("joint WristRight 1.5 1.2 3", "wait 1.5");
            AssertCursorAt(game, 1920, 1080);
        }

        [Fact]
        public void APushClicksAButtonAtOnceAndFlipsAToggleThatHoldingNeverClicks()
        {
            using var game = Kinect();
            ChooseRightHand(game);
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0");

            game.Run(Aim(960, 380));
            // Waits up to 60 steps of 0.05 s (3 s) for the hold fill to start, then checks the
            // fill is still low.
            for (int i = 0; i < 60 && Cursor(game).fill == 0; i++) game.Run("wait 0.05");
            Assert.InRange(Cursor(game).fill, 0.01f, 0.3f);
            // The same direction with a 0.7 m arm keeps the point but moves the wrist about 0.18 m
            // nearer the sensor (dz ≈ -0.89 at (960, 380)). This push clicks within 0.2 s.
            game.Run(Aim(960, 380, length: 0.7f));
            game.Run("wait 0.2");
            Assert.Contains("text Credits Text", game.Show());

            game.Run("click Return", "click Play", "click Game 4");
            game.Run(Aim(960, 880));
            // A 1.5 s hold, long enough to click a button, leaves the toggle off.
            game.Run("wait 1.5");
            Assert.Contains("toggle Character off", game.Show());
            game.Run(Aim(960, 880, length: 0.7f));
            game.Run("wait 0.2");
            Assert.Contains("toggle Character on", game.Show());
        }
    }
}
