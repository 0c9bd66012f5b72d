// Stand-in for UnityEngine's Input, Touch, KeyCode and Screen: state set by the host; "down"/"up" flags last one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        /// <summary>
        /// Only a few of Unity's key codes are defined here, with the same numeric values as Unity;
        /// letters run from 97 to 122.
        /// </summary>
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>(), s_Release = new HashSet<KeyCode>();
        static readonly bool[] s_Mouse = new bool[3], s_MouseDown = new bool[3], s_MouseUp = new bool[3];
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; }
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_Mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_MouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_MouseUp[button]; }
        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        static Input() { Reset(); }

        internal static void Reset()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Release.Clear();
            for (int i = 0; i < 3; i++) s_Mouse[i] = s_MouseDown[i] = s_MouseUp[i] = false;
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }

        internal static void SetMouse(Vector3 pos, bool down, int button)
        {
            mousePosition = pos;
            if (down && !s_Mouse[button]) s_MouseDown[button] = true;
            if (!down && s_Mouse[button]) s_MouseUp[button] = true;
            s_Mouse[button] = down;
        }

        internal static void PressKey(KeyCode key) { s_Held.Add(key); s_Down.Add(key); s_Release.Add(key); }
        internal static void SetTouches(Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

        // End of a frame: one-frame flags clear; keys pressed for one frame are released (GetKeyUp next frame).
        internal static void EndFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            foreach (var k in s_Release) { s_Held.Remove(k); s_Up.Add(k); }
            s_Release.Clear();
            for (int i = 0; i < 3; i++) s_MouseDown[i] = s_MouseUp[i] = false;
        }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public sealed class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
        public static float dpi { get; internal set; }
        public static ScreenOrientation orientation { get; set; }

        static Screen() { Reset(); }

        internal static void Reset()
        {
            // These are fixed defaults, restored on every reset and changed only through
            // Host.SetScreen, whereas Unity reports the real display's size and density.
            width = 1024; height = 768; dpi = 96f;
            orientation = ScreenOrientation.LandscapeLeft;
        }
    }
}
