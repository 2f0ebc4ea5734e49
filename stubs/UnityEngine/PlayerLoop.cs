// Stand-in for the Unity player loop (engine code): one frame at a fixed 1/60 s of game time, in Unity's order.
using System;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        const double FrameSeconds = 1.0 / 60.0;
        static double fixedAccumulator;

        public static void RunFrame()
        {
            // Each frame advances game time by exactly 1/60 s, however much real time passes,
            // while Unity measures the real frame time.
            Time.BeginFrame(FrameSeconds);
            Input.BeginFrame();
            Engine.RunStarts();

            fixedAccumulator += Time.deltaD;
            while (fixedAccumulator + 1e-9 >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Engine.Broadcast("FixedUpdate");
                    Physics.Step();
                    Coroutine.ResumeAfterFixedUpdate();
                }
                finally { Time.inFixedStep = false; }
            }

            Physics.SendMouseEvents();
            Engine.Broadcast("Update");
            Coroutine.ResumeAfterUpdate();
            Engine.Broadcast("LateUpdate");
            Coroutine.ResumeEndOfFrame();
            Engine.ProcessDestroys();
            SceneManagement.SceneManager.ProcessPendingLoad();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++) RunFrame();
        }
    }
}
