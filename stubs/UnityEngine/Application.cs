// Stand-in for Unity's UnityEngine.Application (engine code): paths and platform the host sets, and Quit.
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        public static string dataPath { get; set; } = ".";
        public static string persistentDataPath { get; set; } = ".";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;

        /// <summary>Host-facing: set once the game has called Quit.</summary>
        public static bool QuitRequested { get; set; }

        public static void Quit()
        {
            foreach (var c in Engine.LiveComponents().ToArray())
                if (!c.destroyed) Engine.Send(c, "OnApplicationQuit");
            QuitRequested = true;
        }
    }
}
