// Stand-in for Unity's UnityEngine.SceneManagement (engine code): scenes are builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> builders = new List<(string, Action)>();
        /// <summary>
        /// Before the first load the active scene has an empty name, build index -1 and isLoaded
        /// false; in Unity a scene is always loaded while the game runs.
        /// </summary>
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static string pendingName;
        static AsyncOperation pendingOperation;
        static int pendingAfterFrame;

        #region Host-facing
        public static void RegisterBuilder(string sceneName, Action builder)
        {
            // A name registered again keeps its place, so build indices here follow registration
            // order, not Unity's build settings.
            int i = builders.FindIndex(b => b.name == sceneName);
            if (i >= 0) builders[i] = (sceneName, builder);
            else builders.Add((sceneName, builder));
        }

        /// <summary>Loads the scene now (used to boot): the old scene's objects go, the builder runs.</summary>
        public static void LoadSceneNow(string sceneName)
        {
            if (!Exists(sceneName)) return;
            Load(sceneName);
        }
        #endregion

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= builders.Count)
            {
                Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return;
            }
            LoadScene(builders[sceneBuildIndex].name);
        }

        public static void LoadScene(string sceneName)
        {
            if (!Exists(sceneName)) return;
            pendingName = sceneName;
            pendingOperation = null;
            pendingAfterFrame = Time.frameCount;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Exists(sceneName)) return null;
            pendingName = sceneName;
            pendingOperation = new AsyncOperation();
            pendingAfterFrame = Time.frameCount + 1;
            return pendingOperation;
        }

        static bool Exists(string sceneName)
        {
            if (builders.Exists(b => b.name == sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }

        // Called at the end of each frame: LoadScene loads at the end of the frame it was called in, LoadSceneAsync a frame later.
        internal static void ProcessPendingLoad()
        {
            if (pendingName == null || Time.frameCount < pendingAfterFrame) return;
            if (pendingOperation != null && !pendingOperation.allowSceneActivation) { pendingOperation.progress = 0.9F; return; }
            var (name, operation) = (pendingName, pendingOperation);
            pendingName = null;
            pendingOperation = null;
            Load(name);
            operation?.Complete();
        }

        static void Load(string sceneName)
        {
            int index = builders.FindIndex(b => b.name == sceneName);
            Engine.DestroyScene();
            active = new Scene { name = sceneName, buildIndex = index, isLoaded = true };
            Engine.RunDeferred(builders[index].build);
        }
    }
}
