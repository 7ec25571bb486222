// Stand-in for UnityEngine's Input (Unity engine API), written for this project: mouse, keys and touches as a
// host or test sets them. A change set between frames is seen by the game on the next frame; Down/Up edges last
// that one frame, and changes set together are played one frame each, in order.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        class Button { public bool held, down, up; public readonly Queue<bool> pending = new Queue<bool>(); }
        static readonly Dictionary<int, Button> buttons = new Dictionary<int, Button>();
        static readonly Queue<Touch[]> pendingTouches = new Queue<Touch[]>();
        static Touch[] current = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) { return State(-1 - button, b => b.held); }
        public static bool GetMouseButtonDown(int button) { return State(-1 - button, b => b.down); }
        public static bool GetMouseButtonUp(int button) { return State(-1 - button, b => b.up); }
        public static bool GetKey(KeyCode key) { return State((int)key, b => b.held); }
        public static bool GetKeyDown(KeyCode key) { return State((int)key, b => b.down); }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index) { return current[index]; }

        static bool State(int id, System.Func<Button, bool> f) { Button b; return buttons.TryGetValue(id, out b) && f(b); }

        // ---- stand-in only: the host's and tests' side ----
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        public static void SetMouseButton(int button, bool down) { Set(-1 - button, down); }
        public static void SetKey(KeyCode key, bool down) { Set((int)key, down); }
        /// <summary>The touches of the next frame. Untouched afterwards, Began/Moved touches become Stationary and Ended/Canceled ones go.</summary>
        public static void SetTouches(params Touch[] touches) { pendingTouches.Enqueue(touches ?? new Touch[0]); }

        static void Set(int id, bool down)
        {
            Button b;
            if (!buttons.TryGetValue(id, out b)) buttons[id] = b = new Button();
            if ((b.pending.Count > 0 ? b.pending.Last() : b.held) != down) b.pending.Enqueue(down);
        }

        internal static void BeginFrame()
        {
            foreach (var b in buttons.Values)
                if (b.pending.Count > 0) { b.held = b.pending.Dequeue(); b.down = b.held; b.up = !b.held; }
            if (pendingTouches.Count > 0) current = pendingTouches.Dequeue();
            else current = current.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => new Touch { position = t.position, phase = TouchPhase.Stationary }).ToArray();
        }
        internal static void EndFrame() { foreach (var b in buttons.Values) b.down = b.up = false; }
        internal static void Clear()
        {
            buttons.Clear(); pendingTouches.Clear();
            current = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
