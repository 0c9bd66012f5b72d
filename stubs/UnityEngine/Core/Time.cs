// Stand-in for UnityEngine.Time: a simulated clock moved only by Host.Step (not a static class: the game uses it as a field type).
namespace UnityEngine
{
    public class Time
    {
        static float s_TimeScale = 1f;

        static double s_Time, s_Unscaled, s_Real;   // accumulated in double so n frames of dt add up to n*dt

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get { return (float)s_Unscaled; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_Real; } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }

        static Time() { Reset(); }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * s_TimeScale;
            s_Time += (double)dt * s_TimeScale;
            s_Unscaled += dt;
            s_Real += dt;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_Real = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
        }
    }
}
