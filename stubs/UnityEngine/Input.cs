// Stand-in for UnityEngine.Input and KeyCode: keys, mouse buttons, pointer and axes as the host
// feeds them, with down and up states lasting one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly List<(KeyCode key, bool press)> queued = new List<(KeyCode, bool)>();

        public static Vector3 mousePosition { get; internal set; }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            queued.Clear();
            mousePosition = Vector3.zero;
        }

        internal static void Queue(KeyCode key, bool press) => queued.Add((key, press));

        internal static void BeginFrame()
        {
            List<(KeyCode key, bool press)> now = new List<(KeyCode, bool)>();
            foreach (var q in queued)
            {
                if (q.press && !held.Contains(q.key) && !down.Contains(q.key))
                {
                    down.Add(q.key);
                    held.Add(q.key);
                }
                else if (!q.press && held.Contains(q.key) && !down.Contains(q.key))
                {
                    up.Add(q.key);
                    held.Remove(q.key);
                }
                else
                {
                    now.Add(q);
                }
            }
            queued.Clear();
            queued.AddRange(now);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => GetKey(ToKey(name));
        public static bool GetKeyDown(string name) => GetKeyDown(ToKey(name));
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        internal static KeyCode ToKey(string name)
        {
            switch (name)
            {
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "tab": return KeyCode.Tab;
                case "left shift": return KeyCode.LeftShift;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            if (name.Length == 1 && char.IsDigit(name[0]))
            {
                return KeyCode.Alpha0 + (name[0] - '0');
            }
            return Enum.TryParse(name, true, out KeyCode k) ? k : throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static float GetAxisRaw(string axisName)
        {
            float value = 0f;
            switch (axisName)
            {
                case "Horizontal":
                    value += (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
                    break;
                case "Vertical":
                    value += (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
                    break;
            }
            // An axis name other than Horizontal or Vertical gives 0 in this stub, unlike Unity,
            // which throws an ArgumentException for an axis that is not set up.
            return Mathf.Clamp(value, -1f, 1f);
        }

        /// <summary>
        /// This returns the raw value with no smoothing, unlike Unity, where GetAxis eases towards
        /// the target using the axis sensitivity and gravity. For example, the first frame D is
        /// held gives 1 here.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
    }
}
