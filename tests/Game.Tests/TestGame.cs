using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        public void Dispose()
        {
            Debug.Logged -= Log.Add;
        }
    }
}
