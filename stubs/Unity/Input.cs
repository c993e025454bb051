// Stand-in for the Unity engine: input the host sets (axes, named buttons, keys, mouse buttons).
// Down and Up are true in the frame after the change.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Member values differ from Unity's KeyCode, where B is 98 and Mouse0 is 323.
    /// </summary>
    public enum KeyCode
    {
        None, B, C, F3,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> held = new HashSet<string>();
        static HashSet<string> previous = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>();
        static HashSet<string> up = new HashSet<string>();

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void SetButton(string buttonName, bool pressed)
        {
            Set("button " + buttonName, pressed);
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            Set(key.ToString(), pressed);
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            SetKey(KeyCode.Mouse0 + button, pressed);
        }

        /// <summary>
        /// Releases everything and zeroes the axes.
        /// </summary>
        public static void Reset()
        {
            axes.Clear();
            held.Clear();
        }

        static void Set(string name, bool pressed)
        {
            if (pressed)
                held.Add(name);
            else
                held.Remove(name);
        }

        internal static void BeginFrame()
        {
            down = new HashSet<string>(held);
            down.ExceptWith(previous);
            up = new HashSet<string>(previous);
            up.ExceptWith(held);
            previous = new HashSet<string>(held);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        /// <summary>
        /// Gives the stored value unsmoothed, and 0 for an unset name, while Unity eases keyboard
        /// axes and throws ArgumentException for an axis not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetButton(string buttonName) => held.Contains("button " + buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains("button " + buttonName);
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains((KeyCode.Mouse0 + button).ToString());
    }
}
