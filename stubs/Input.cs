// Plain stand-in for the Unity engine, not a rebuild: Input as Unity's default Input Manager maps
// it, fed frame by frame by the host, and the Cursor.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Space, A, C, D, P, R, S, W, Escape, LeftShift, LeftControl, Mouse0 }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static Vector2 mouse;

        /// <summary>
        /// Called by the host before each frame: the keys held in it and how the mouse moved. A
        /// key is down on the first frame that it is held.
        /// </summary>
        public static void SetFrame(IEnumerable<KeyCode> keys, Vector2 mouseDelta)
        {
            HashSet<KeyCode> now = new HashSet<KeyCode>(keys);
            pressed = new HashSet<KeyCode>(now.Except(held));
            held = now;
            mouse = mouseDelta;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetButtonDown(string buttonName) { return buttonName == "Jump" && GetKeyDown(KeyCode.Space); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && GetKeyDown(KeyCode.Mouse0); }
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);
                case "Vertical":
                    return (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0);
                case "Mouse X":
                    return mouse.x;
                case "Mouse Y":
                    return mouse.y;
                default:
                    return 0;
            }
        }
    }
}
