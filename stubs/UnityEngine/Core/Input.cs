// Plain stand-in for part of UnityEngine (not the real engine): Input (keys, mouse, one touch) and
// the immediate-mode GUI (Label, Button) with GUIStyle. Both are fed by the host (EngineHost:
// PressKey, SetPointer, PressGuiButton); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Alpha1 = 49,
        BackQuote = 96,
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Host queues, consumed when a frame starts (ApplyFrame, called by Engine.Step).
        internal static readonly List<KeyCode> s_queuedKeys = new List<KeyCode>();
        internal static readonly Queue<KeyValuePair<Vector2, bool>> s_queuedPointer = new Queue<KeyValuePair<Vector2, bool>>();

        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        private static Vector2 s_pointer, s_prevPointer;
        private static bool s_pointerDown, s_prevPointerDown;
        private static bool s_touchEnded;

        internal static void Reset()
        {
            s_queuedKeys.Clear();
            s_queuedPointer.Clear();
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
            foreach (KeyCode k in s_queuedKeys)
            {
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

        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

        public static Vector3 mousePosition { get { return new Vector3(s_pointer.x, s_pointer.y, 0f); } }
        public static bool GetMouseButton(int button) { return button == 0 && s_pointerDown; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_pointerDown && !s_prevPointerDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_pointerDown && s_prevPointerDown; }

        public static int touchCount { get { return s_pointerDown || s_touchEnded ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0)
                throw new ArgumentException("Index out of bounds.");
            TouchPhase phase = !s_pointerDown ? TouchPhase.Ended
                : !s_prevPointerDown ? TouchPhase.Began
                : s_pointer != s_prevPointer ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = s_pointer, phase = phase };
        }
    }

    public enum TextAnchor { UpperRight = 2 }

    public enum FontStyle { Bold = 1 }

    [Serializable]
    public class RectOffset
    {
        public RectOffset(int left, int right, int top, int bottom) { }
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
        public RectOffset padding;
        public FontStyle fontStyle;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>
    /// Immediate-mode GUI: nothing is drawn; Button returns true once when the host pressed that
    /// label, on the Nth button drawn with it in the frame.
    /// </summary>
    public static class GUI
    {
        internal static readonly List<KeyValuePair<string, int>> s_queuedPresses = new List<KeyValuePair<string, int>>();
        internal static readonly List<KeyValuePair<string, int>> s_pressed = new List<KeyValuePair<string, int>>();
        internal static readonly List<KeyValuePair<string, Color>> s_labels = new List<KeyValuePair<string, Color>>();
        private static readonly Dictionary<string, int> s_drawn = new Dictionary<string, int>();

        internal static void ApplyFrame()
        {
            s_pressed.Clear();
            s_pressed.AddRange(s_queuedPresses);
            s_queuedPresses.Clear();
            s_labels.Clear();
            s_drawn.Clear();
        }

        public static void Label(Rect position, string text) { s_labels.Add(new KeyValuePair<string, Color>(text, Color.white)); }
        public static void Label(Rect position, string text, GUIStyle style) { s_labels.Add(new KeyValuePair<string, Color>(text, style.normal.textColor)); }

        public static bool Button(Rect position, string text)
        {
            text = text ?? "";
            int n;
            s_drawn.TryGetValue(text, out n);
            s_drawn[text] = ++n;
            return s_pressed.Remove(new KeyValuePair<string, int>(text, n));
        }
    }
}
