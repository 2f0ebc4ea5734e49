/*
 * Reads the command-line flags, starts GameHost with them, then hands each console line to
 * GameHost.Execute until the host sets Quit or input ends.
 */
using System;

namespace Host
{
    /// <summary>
    /// Start: dotnet run --project Host -- [--kinect] [--data DIR] [SCENE]; then one typed command a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool kinect = false;
            string data = null;
            string scene = "SCN_Menu";

            // Any argument other than the flags becomes the scene, so the last one wins; a
            // trailing "--data" with no value becomes the scene itself.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--kinect") kinect = true;
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else scene = args[i];
            }

            GameHost.Start(data, kinect, scene);

            string line;
            while (!GameHost.Quit && (line = Console.ReadLine()) != null)
            {
                GameHost.Execute(line);
            }

            // If input ran out first, a quit is still sent, so the host always receives one.
            if (!GameHost.Quit)
            {
                GameHost.Execute("quit");
            }
            return 0;
        }
    }
}
