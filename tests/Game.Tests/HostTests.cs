/*
 * Checks the host's own reporting. A command that can't be carried out gives one line with the
 * command and the reason, and the commands after it still run. The screen listing names the menu
 * music, and shows a button's click sound only until that sound has finished.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start program's own jobs: a command it can't carry out, and the sounds that show lists.
    /// </summary>
    [Collection("Game")]
    public class HostTests
    {
        [Fact]
        public void ACommandNamingNoObjectSaysWhyAndTheNextOneRuns()
        {
            using var game = new TestGame();
            Assert.Equal("Can't click Nothing: No active object named Nothing\n", game.Run("click Nothing"));
            Assert.StartsWith("Can't wait soon:", game.Run("wait soon"));
            // Run carries out several commands in order and returns their joined output. The click
            // prints nothing, so only the failing type command's line is left.
            Assert.Equal("Can't type Save abc: Save has no input field\n", game.Run("click New User", "type Save abc"));
            Assert.Contains("scene SCN_Menu", game.Show());
        }

        [Fact]
        public void ShowListsTheMusicAndAButtonsSound()
        {
            using var game = new TestGame();
            string screen = game.Show();
            Assert.Contains("sound Music Source: MUS_SCN_Menu", screen);
            Assert.DoesNotContain("sound asMouseClick", screen);

            game.Run("click New User");
            Assert.Contains("sound asMouseClick: SFX_asMouseClick", game.Show());
            game.Run("wait 1");
            Assert.DoesNotContain("sound asMouseClick", game.Show());
        }
    }
}
