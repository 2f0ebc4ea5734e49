// Stand-in for Unity's UnityEngine.Input (engine code): key, mouse, touch, tilt and axis state the host sets between frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> current = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 mouseHeldPosition, mouseFramePosition, mouseLastFramePosition;
        static bool mouseHeld, mouseCurrent, mousePrevious;
        static Touch[] frameTouches = new Touch[0];
        static Vector3 tilt;

        #region Host-facing
        public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
        public static void SetMouse(Vector3 position, bool button0Held) { mouseHeldPosition = position; mouseHeld = button0Held; }
        public static void SetAcceleration(Vector3 acceleration) { tilt = acceleration; }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        #endregion

        // Latches what the host set, so the whole frame reads the same state and the edges of this frame.
        internal static void BeginFrame()
        {
            previous = current;
            current = new HashSet<KeyCode>(held);
            mousePrevious = mouseCurrent;
            mouseCurrent = mouseHeld;
            mouseLastFramePosition = mouseFramePosition;
            mouseFramePosition = mouseHeldPosition;

            Vector2 pos = mouseFramePosition, delta = mouseFramePosition - mouseLastFramePosition;
            TouchPhase? phase = mouseCurrent
                ? (!mousePrevious ? TouchPhase.Began : delta.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary)
                : mousePrevious ? TouchPhase.Ended : (TouchPhase?)null;
            // The mouse's button 0 becomes touch 0 here, with a tap count of 1 each frame, while
            // Unity reports no touches for a mouse and counts repeated taps.
            frameTouches = phase == null ? new Touch[0] : new[]
            {
                new Touch { fingerId = 0, position = pos, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : delta,
                            deltaTime = Time.deltaTime, tapCount = 1, phase = phase.Value }
            };
        }

        public static bool GetKey(KeyCode key) => current.Contains(key);
        public static bool GetKeyDown(KeyCode key) => current.Contains(key) && !previous.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !current.Contains(key) && previous.Contains(key);

        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseCurrent;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseCurrent && !mousePrevious;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseCurrent && mousePrevious;
        public static Vector3 mousePosition => mouseFramePosition;

        public static int touchCount => frameTouches.Length;
        public static Touch[] touches => (Touch[])frameTouches.Clone();
        public static Touch GetTouch(int index) => frameTouches[index];

        public static Vector3 acceleration => tilt;

        // An axis the host set wins; otherwise Horizontal and Vertical follow the arrow and WASD keys, as Unity's defaults do.
        public static float GetAxisRaw(string axisName)
        {
            if (axes.TryGetValue(axisName, out var v) && v != 0) return v;
            switch (axisName)
            {
                case "Horizontal": return KeyAxis(KeyCode.RightArrow, KeyCode.D) - KeyAxis(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return KeyAxis(KeyCode.UpArrow, KeyCode.W) - KeyAxis(KeyCode.DownArrow, KeyCode.S);
                // An axis name that is not set up gives 0 here, while Unity throws an
                // ArgumentException.
                default: return 0F;
            }
        }
        static float KeyAxis(KeyCode a, KeyCode b) => current.Contains(a) || current.Contains(b) ? 1F : 0F;
    }
}
