using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    [CollectionDefinition("Game", DisableParallelization = true)]
    public class GameCollection { }

    /// <summary>
    /// A run of the program in a fresh data folder, driven by typed commands.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        public string DataDir { get; }
        public List<string> Log { get; } = new List<string>();

        public TestGame(string scene = "SCN_Menu", string dataDir = null)
        {
            DataDir = dataDir ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Debug.Logged += Log.Add;
            GameHost.Start(DataDir, false, scene);
        }

        /// <summary>
        /// Starts the program again on the same data folder.
        /// </summary>
        public void Restart(string scene = "SCN_Menu")
        {
            GameHost.Execute("quit");
            GameHost.Start(DataDir, false, scene);
        }

        public string Run(params string[] commands)
        {
            return string.Concat(commands.Select(GameHost.Execute));
        }

        public string Show() => GameHost.Execute("show");

        public string SavePath(int id) => System.IO.Path.Combine(DataDir, "Save", id.ToString("000") + "_UserData.xml");

        public void CreatePlayer(string name, string age = "10", string school = "Escola", string year = "5")
        {
            Run("click New User", "type Name " + name, "type Age " + age, "type School " + school, "type Year " + year, "click Save");
        }

        public T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>
        /// A new player who has played the given levels of game N (1 to 6) opens LEVEL, a level selection button.
        /// </summary>
        public static TestGame OpenLevel(int n, string level, params int[] played)
        {
            var game = new TestGame();
            game.CreatePlayer("Ana");
            game.Run("click #UserButton_0");
            foreach (int done in played)
                UserController.Current.Games[n - 1].Performances.Add(new PerformanceData { Game = n - 1, Level = done, Performance = 0.9f, Stars = 3 });
            game.Run("click Play", "click Game " + n, "click " + level, "wait 5.5");
            return game;
        }

        /// <summary>
        /// Runs `wait STEP` until DONE holds; fails with WHAT when it never does.
        /// </summary>
        public static void Until(TestGame game, Func<bool> done, string what, string step = "0.5")
        {
            for (int i = 0; i < 2000 && !done(); i++) game.Run("wait " + step);
            Assert.True(done(), what);
        }

        public static void UntilShown(TestGame game, string text) => Until(game, () => game.Show().Contains(text), text);

        /// <summary>
        /// A field of the game's object, private or public, as the tests read its state.
        /// </summary>
        public static T Get<T>(object owner, string field) =>
            (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);

        public void Dispose()
        {
            Debug.Logged -= Log.Add;
        }
    }
}
