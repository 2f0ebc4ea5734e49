/*
 * Checks the rules the menus rest on. ScoreManager is built directly from a ScoreConfig with null
 * as the second argument, level unlocks are checked through a TestGame run, and the ending rule is
 * checked on a UserData built in memory.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules the menu jobs rest on: score and stars, level unlocks and the ending unlock.
    /// </summary>
    [Collection("Game")]
    public class RulesTests
    {
        /// <summary>
        /// Both star limits are inclusive: with 50 and 80, a life of 80 gives 3 stars, 79 and 50
        /// give 2, and 49 gives 1.
        /// </summary>
        [Theory]
        [InlineData(80, 3)]
        [InlineData(79, 2)]
        [InlineData(50, 2)]
        [InlineData(49, 1)]
        public void StarsFollowTheLifeLimits(int life, int stars)
        {
            var score = new ScoreManager(new ScoreConfig(10, 1, 50, 80), null);
            score.Start();
            score.Finish(life);
            Assert.Equal(stars, score.Stars);
            Assert.Equal(stars, score.performanceData.Stars);
            // Performance is life over 100, so a life of 80 gives 0.8.
            Assert.Equal(life / 100f, score.performanceData.Performance, 3);
        }

        [Fact]
        public void TheScoreUsesLifeOrTheAveragedRemainder()
        {
            var byLife = new ScoreManager(new ScoreConfig(10, 1, 50, 80), null);
            // Scored by life, the score is life times the config's first value: 43 × 10 = 430.
            byLife.Finish(43);
            Assert.Equal(430, byLife.Score);

            // With the last flag true, the Scored values count. After 80, 40 and 100 and a finish
            // at life 50, the score must be 2 × 80 × 50 = 8000 and the performance 0.8.
            var byRemainder = new ScoreManager(new ScoreConfig(2, 1, 50, 80, true), null);
            byRemainder.Scored(80);
            byRemainder.Scored(40);
            byRemainder.Scored(100);
            byRemainder.Finish(50);
            Assert.Equal(2 * 80 * 50, byRemainder.Score);
            Assert.Equal(0.8f, byRemainder.performanceData.Performance, 3);

            // Fail sets the performance to 0 even after a finish.
            byLife.Fail();
            Assert.Equal(0, byLife.performanceData.Performance);
        }

        /// <summary>
        /// Keeps the button lines with the prefix in screen order. Dropping \r first stops Windows
        /// line endings from leaving a trailing character.
        /// </summary>
        static string[] Buttons(string screen, string prefix) =>
            screen.Replace("\r", "").Split('\n').Where(x => x.StartsWith("button " + prefix)).ToArray();

        [Fact]
        public void LevelsUnlockOneAfterTheBestScoredLevelAndTheFreeLevelStaysOpen()
        {
            using var game = new TestGame();
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0");
            var games = UserController.Current.Games;
            // In results, level numbers are one less than the button numbers. A level-1 result at
            // 0 unlocks nothing. An entry with Game 1 does not count for game 3, even though it
            // sits in game 3's list.
            games[2].Performances.Add(new PerformanceData { Game = 2, Level = 1, Performance = 0 });
            games[2].Performances.Add(new PerformanceData { Game = 1, Level = 1, Performance = 0.9f });
            game.Run("click Play", "click Game 3");
            Assert.Equal(new[] { "button Level 1", "button Level 2 (locked)", "button Level 3 (locked)" }, Buttons(game.Show(), "Level"));

            // A scored level-1 result opens Level 2 and Level 3, but no free level yet.
            games[2].Performances.Add(new PerformanceData { Game = 2, Level = 1, Performance = 0.5f });
            game.Run("click Return", "click Game 3");
            Assert.Equal(new[] { "button Level 1", "button Level 2", "button Level 3" }, Buttons(game.Show(), "Level"));
            Assert.DoesNotContain("button Free Level", game.Show());

            // A scored result on the last button's level shows the free level, and a later result
            // at level 3 keeps it shown.
            games[2].Performances.Add(new PerformanceData { Game = 2, Level = 2, Performance = 0.5f });
            game.Run("click Return", "click Game 3");
            Assert.Contains("button Free Level", game.Show());

            games[2].Performances.Add(new PerformanceData { Game = 2, Level = 3, Performance = 0.7f });
            game.Run("click Return", "click Game 3");
            Assert.Contains("button Free Level", game.Show());
        }

        [Fact]
        public void TheEndingNeedsAScoredLevelTwoInAllSixGames()
        {
            // Six games built in memory with no TestGame run; five of them get a level-2 result at
            // 0.4.
            var user = new UserData { Games = Enumerable.Range(0, 6).Select(i => new GameData(i, "G" + (i + 1))).ToList() };
            for (int i = 0; i < 5; i++) user.Games[i].Performances.Add(new PerformanceData { Game = i, Level = 2, Performance = 0.4f });
            user.Games[5].Performances.Add(new PerformanceData { Game = 5, Level = 1, Performance = 1 });
            // Game 6 has a full level-1 result, but its level-2 result of 0 does not count, so the
            // ending stays locked until a level-2 result above 0 arrives.
            user.Games[5].Performances.Add(new PerformanceData { Game = 5, Level = 2, Performance = 0 });
            Assert.False(user.IsEncerramentoUnlocked);

            user.Games[5].Performances.Add(new PerformanceData { Game = 5, Level = 2, Performance = 0.1f });
            Assert.True(user.IsEncerramentoUnlocked);
        }
    }
}
