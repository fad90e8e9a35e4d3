// Stand-in for UnityEngine (Unity engine): Time, advanced only by PlayerLoop.RunFrame so a run repeats.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_time;
        private static float s_deltaTime;
        private static float s_unscaledTime;
        private static float s_unscaledDeltaTime;
        private static float s_fixedTime;
        private static float s_fixedUnscaledTime;
        private static float s_levelLoadTime;
        private static int s_frameCount;
        private static bool s_inFixedTimeStep;

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float maximumParticleDeltaTime { get; set; } = 0.03f;

        public static int captureFramerate { get; set; }

        public static float captureDeltaTime { get; set; }

        public static float time
        {
            get { return s_inFixedTimeStep ? s_fixedTime : s_time; }
        }

        public static float deltaTime
        {
            get { return s_inFixedTimeStep ? fixedDeltaTime : s_deltaTime; }
        }

        public static float smoothDeltaTime
        {
            // This gives the raw frame delta with no smoothing, unlike Unity.
            get { return s_deltaTime; }
        }

        public static float unscaledTime
        {
            get { return s_unscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_unscaledDeltaTime; }
        }

        public static float fixedTime
        {
            get { return s_fixedTime; }
        }

        public static float fixedUnscaledTime
        {
            get { return s_fixedUnscaledTime; }
        }

        public static float fixedUnscaledDeltaTime
        {
            get { return fixedDeltaTime; }
        }

        public static float realtimeSinceStartup
        {
            // This is the sum of the frame steps, not wall-clock time as in Unity.
            get { return s_unscaledTime; }
        }

        public static double realtimeSinceStartupAsDouble
        {
            get { return s_unscaledTime; }
        }

        public static double timeAsDouble
        {
            get { return time; }
        }

        public static float timeSinceLevelLoad
        {
            get { return s_time - s_levelLoadTime; }
        }

        public static int frameCount
        {
            get { return s_frameCount; }
        }

        public static int renderedFrameCount
        {
            get { return s_frameCount; }
        }

        public static bool inFixedTimeStep
        {
            get { return s_inFixedTimeStep; }
        }

        // One frame of step seconds (real), scaled by timeScale for game time.
        internal static void Advance(float step)
        {
            s_frameCount++;
            s_unscaledDeltaTime = step;
            s_unscaledTime += step;
            // captureFramerate and captureDeltaTime are ignored here, while in Unity a nonzero
            // value fixes each frame's step.
            float scaled = System.Math.Min(step, maximumDeltaTime) * timeScale;
            s_deltaTime = scaled;
            s_time += scaled;
        }

        // Steps fixed time once if it lags behind game time; true when a FixedUpdate is due.
        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0f || s_fixedTime + fixedDeltaTime > s_time + 1e-6f)
            {
                return false;
            }
            s_fixedTime += fixedDeltaTime;
            s_fixedUnscaledTime += fixedDeltaTime;
            return true;
        }

        internal static void SetInFixedStep(bool value)
        {
            s_inFixedTimeStep = value;
        }

        internal static void MarkLevelLoad()
        {
            s_levelLoadTime = s_time;
        }

        internal static void Reset()
        {
            s_time = 0f;
            s_deltaTime = 0f;
            s_unscaledTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_fixedTime = 0f;
            s_fixedUnscaledTime = 0f;
            s_levelLoadTime = 0f;
            s_frameCount = 0;
            s_inFixedTimeStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
