// Engine stand-in: UnityEngine.Input. Touches (the first also stands for the mouse button) and keys come
// from a queue that the host or a test fills (EngineHost.Tap, QueueTouch, QueueKey); each frame takes its
// own events.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal struct FrameInput { public List<Touch> touches; public List<KeyCode> keys; }
        internal static readonly Queue<FrameInput> queue = new Queue<FrameInput>();
        internal static List<Touch> touches = new List<Touch>();
        internal static List<KeyCode> keys = new List<KeyCode>();
        internal static Vector3 _mousePosition;

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static Vector3 mousePosition { get { return _mousePosition; } }
        // On a phone the first touch also stands for the left mouse button, as Unity simulates it.
        public static bool GetMouseButtonDown(int button) { return button == 0 && touches.Exists(t => t.phase == TouchPhase.Began); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        internal static void NextFrame()
        {
            FrameInput f = queue.Count > 0 ? queue.Dequeue() : new FrameInput();
            touches = f.touches ?? new List<Touch>();
            keys = f.keys ?? new List<KeyCode>();
            if (touches.Count > 0) _mousePosition = touches[0].position;
        }

        internal static void Reset() { queue.Clear(); touches = new List<Touch>(); keys = new List<KeyCode>(); _mousePosition = Vector3.zero; }
    }
}
