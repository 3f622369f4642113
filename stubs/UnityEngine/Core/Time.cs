// Stand-in for the Unity engine (UnityEngine): Time, advanced by PlayerLoop.Frame.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static Stopwatch s_clock = Stopwatch.StartNew();
        private static float s_time;
        private static float s_deltaTime;
        private static float s_unscaledTime;
        private static float s_unscaledDeltaTime;
        private static int s_frameCount;

        /// <summary>Game time at the start of this frame, in seconds (scaled).</summary>
        public static float time { get { return s_time; } }

        public static float deltaTime { get { return s_deltaTime; } }

        public static float unscaledTime { get { return s_unscaledTime; } }

        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }

        /// <summary>Real seconds since start (or since PlayerLoop.Reset).</summary>
        public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }

        public static int frameCount { get { return s_frameCount; } }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            if (dt < 0f)
            {
                dt = 0f;
            }
            s_frameCount++;
            s_unscaledDeltaTime = dt;
            s_unscaledTime += dt;
            // deltaTime is dt times timeScale with no upper cap, unlike Unity, which limits each
            // frame's step to Time.maximumDeltaTime, so one long stall here adds its whole length
            // to time.
            s_deltaTime = dt * timeScale;
            s_time += s_deltaTime;
        }

        internal static void ResetTime()
        {
            s_clock = Stopwatch.StartNew();
            s_time = s_deltaTime = s_unscaledTime = s_unscaledDeltaTime = 0f;
            s_frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
