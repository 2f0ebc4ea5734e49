// Stand-in for Unity's UnityEngine.Time (engine code): game and unscaled clocks advanced by the PlayerLoop stand-in.
namespace UnityEngine
{
    public static class Time
    {
        // Kept in double so that many 1/60 s frames add up without drift.
        internal static double timeD, unscaledTimeD, deltaD, unscaledDeltaD;
        internal static bool inFixedStep;

        public static float time => (float)timeD;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : (float)deltaD;
        public static float unscaledTime => (float)unscaledTimeD;
        public static float unscaledDeltaTime => (float)unscaledDeltaD;
        public static float timeScale { get; set; } = 1F;
        public static float fixedDeltaTime { get; set; } = 0.02F;
        public static int frameCount { get; private set; }
        // Follows unscaled game time, not the wall clock, so runs are reproducible.
        public static float realtimeSinceStartup => (float)unscaledTimeD;

        internal static void BeginFrame(double unscaledDelta)
        {
            unscaledDeltaD = unscaledDelta;
            deltaD = unscaledDelta * timeScale;
            unscaledTimeD += unscaledDelta;
            timeD += deltaD;
            frameCount++;
        }
    }
}
