// Stand-in for the Unity engine: the frame loop's clock, a fixed 0.02 s per frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }
}
