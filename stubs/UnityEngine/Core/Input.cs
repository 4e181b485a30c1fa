// Plain stand-in for part of UnityEngine (not the real engine): Input (keys, mouse, one touch) and
// the immediate-mode GUI (Label, Button) with GUIStyle. Both are fed by the host (EngineHost:
// PressKey, SetPointer, PressGuiButton); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319,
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
        // Host queues, consumed when a frame starts (Engine.ApplyInput).
        internal static readonly List<KeyCode> s_queuedKeys = new List<KeyCode>();
        internal static readonly Queue<KeyValuePair<Vector2, bool>> s_queuedPointer = new Queue<KeyValuePair<Vector2, bool>>();

        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_held = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        private static Vector2 s_pointer, s_prevPointer;
        private static bool s_pointerDown, s_prevPointerDown;
        private static bool s_touchEnded;

        internal static void Reset()
        {
            s_queuedKeys.Clear();
            s_queuedPointer.Clear();
            s_down.Clear();
            s_held.Clear();
            s_up.Clear();
            s_pointerDown = s_prevPointerDown = s_touchEnded = false;
            s_pointer = s_prevPointer = Vector2.zero;
        }

        /// <summary>A pressed key is down for one frame and up the frame after.</summary>
        internal static void ApplyFrame()
        {
            s_up.Clear();
            s_up.UnionWith(s_held);
            s_held.Clear();
            s_down.Clear();
            foreach (KeyCode k in s_queuedKeys)
            {
                s_down.Add(k);
                s_held.Add(k);
                s_up.Remove(k);
            }
            s_queuedKeys.Clear();

            s_prevPointer = s_pointer;
            s_prevPointerDown = s_pointerDown;
            if (s_queuedPointer.Count > 0)
            {
                KeyValuePair<Vector2, bool> state = s_queuedPointer.Dequeue();
                s_pointer = state.Key;
                s_pointerDown = state.Value;
            }
            s_touchEnded = s_prevPointerDown && !s_pointerDown;
        }

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key) || (key == KeyCode.Mouse0 && GetMouseButtonDown(0)); }
        public static bool GetKey(KeyCode key) { return s_held.Contains(key) || (key == KeyCode.Mouse0 && GetMouseButton(0)); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key) || (key == KeyCode.Mouse0 && GetMouseButtonUp(0)); }

        public static bool anyKey { get { return s_held.Count > 0 || s_pointerDown; } }
        public static bool anyKeyDown { get { return s_down.Count > 0 || GetMouseButtonDown(0); } }

        public static Vector3 mousePosition { get { return new Vector3(s_pointer.x, s_pointer.y, 0f); } }
        public static bool GetMouseButton(int button) { return button == 0 && s_pointerDown; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_pointerDown && !s_prevPointerDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_pointerDown && s_prevPointerDown; }

        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; }

        public static int touchCount { get { return s_pointerDown || s_touchEnded ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0)
                throw new ArgumentException("Index out of bounds.");
            TouchPhase phase = !s_pointerDown ? TouchPhase.Ended
                : !s_prevPointerDown ? TouchPhase.Began
                : s_pointer != s_prevPointer ? TouchPhase.Moved : TouchPhase.Stationary;
            Vector2 delta = phase == TouchPhase.Moved || phase == TouchPhase.Ended && s_prevPointerDown ? s_pointer - s_prevPointer : Vector2.zero;
            return new Touch { fingerId = 0, position = s_pointer, deltaPosition = delta, deltaTime = Time.unscaledDeltaTime, tapCount = 1, phase = phase };
        }

        public static Touch[] touches { get { return touchCount > 0 ? new[] { GetTouch(0) } : new Touch[0]; } }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left; this.right = right; this.top = top; this.bottom = bottom;
        }
    }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    [Serializable]
    public class GUIStyle
    {
        public TextAnchor alignment;
        public bool wordWrap;
        public RectOffset padding = new RectOffset();
        public FontStyle fontStyle;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment; wordWrap = other.wordWrap; fontStyle = other.fontStyle; fontSize = other.fontSize;
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            normal = new GUIStyleState { textColor = other.normal.textColor };
        }
    }

    /// <summary>Immediate-mode GUI: nothing is drawn; Button returns true once when the host pressed that label.</summary>
    public static class GUI
    {
        internal static readonly List<string> s_queuedPresses = new List<string>();
        internal static readonly List<string> s_pressed = new List<string>();
        internal static readonly List<KeyValuePair<string, Color>> s_labels = new List<KeyValuePair<string, Color>>();

        public static Color color { get; set; } = Color.white;

        internal static void ApplyFrame()
        {
            s_pressed.Clear();
            s_pressed.AddRange(s_queuedPresses);
            s_queuedPresses.Clear();
            s_labels.Clear();
        }

        public static void Label(Rect position, string text) { s_labels.Add(new KeyValuePair<string, Color>(text, Color.white)); }
        public static void Label(Rect position, string text, GUIStyle style) { s_labels.Add(new KeyValuePair<string, Color>(text, style.normal.textColor)); }
        public static void Box(Rect position, string text) { }

        public static bool Button(Rect position, string text) { return s_pressed.Remove(text ?? ""); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
    }
}
