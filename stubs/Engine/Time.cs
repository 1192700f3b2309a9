// Stand-in for UnityEngine.Time (Unity is not here): the frame loop (EngineLoop) advances it.
namespace UnityEngine
{
    public static class Time
    {
        internal static double clock, realClock;   // scaled and unscaled time since the start

        // Unscaled frame time x timeScale; fixedDeltaTime during a fixed step.
        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float time => (float)clock;

        public static float fixedDeltaTime { get; } = 0.02f;

        public static float timeScale { get; set; } = 1f;
    }
}
