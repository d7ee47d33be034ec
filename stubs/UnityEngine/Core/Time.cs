// Engine stand-in: UnityEngine.Time. It follows the host's frame loop: a fixed step of 1/60 s a frame,
// in simulated time (realtimeSinceStartup runs with it).
namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 1f / 60f;
        internal static float _time;
        internal static int _frameCount;
        public static float deltaTime { get { return Step; } }
        public static float time { get { return _time; } }
        public static float realtimeSinceStartup { get { return _time; } }
        public static int frameCount { get { return _frameCount; } }
    }
}
