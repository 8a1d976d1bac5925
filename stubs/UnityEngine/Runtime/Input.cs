// Stand-in for Unity's Input and the device sensors: state the host or a test sets. SetKey/SetMouseButton press or
// release for the next frame (GetKeyDown/GetKeyUp answer only during that frame); touches, axes and sensors stay set.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private sealed class Button { public bool Held; public int DownFrame = -1, UpFrame = -1; }
        private static readonly Dictionary<KeyCode, Button> _keys = new Dictionary<KeyCode, Button>();
        private static readonly Dictionary<int, Button> _mouse = new Dictionary<int, Button>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static Touch[] _touches = new Touch[0];

        public static bool compensateSensors { get; set; } = true;
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static Compass compass { get; } = new Compass();

        /// <summary>The touches of the current frame; the host or a test sets them.</summary>
        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } set { _touches = value ?? new Touch[0]; } }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index) { return _touches[index]; }

        public static float GetAxis(string axisName) { float v; return _axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static void SetAxis(string axisName, float value) { _axes[axisName] = value; }

        public static bool GetKey(KeyCode key) { return Held(_keys, key); }
        public static bool GetKeyDown(KeyCode key) { return Down(_keys, key); }
        public static bool GetKeyUp(KeyCode key) { return Up(_keys, key); }
        public static void SetKey(KeyCode key, bool pressed) { Set(_keys, key, pressed); }

        public static bool GetMouseButton(int button) { return Held(_mouse, button); }
        public static bool GetMouseButtonDown(int button) { return Down(_mouse, button); }
        public static bool GetMouseButtonUp(int button) { return Up(_mouse, button); }
        public static void SetMouseButton(int button, bool pressed) { Set(_mouse, button, pressed); }

        // A change made between frames belongs to the next frame; one made during a frame, to that frame.
        private static int ChangeFrame { get { return Engine.Ticking ? Time.frameCount : Time.frameCount + 1; } }
        private static void Set<T>(Dictionary<T, Button> map, T id, bool pressed)
        {
            Button b;
            if (!map.TryGetValue(id, out b)) map[id] = b = new Button();
            if (b.Held == pressed) return;
            b.Held = pressed;
            if (pressed) b.DownFrame = ChangeFrame; else b.UpFrame = ChangeFrame;
        }
        private static bool Held<T>(Dictionary<T, Button> map, T id) { Button b; return map.TryGetValue(id, out b) && b.Held; }
        private static bool Down<T>(Dictionary<T, Button> map, T id) { Button b; return map.TryGetValue(id, out b) && b.DownFrame == Time.frameCount; }
        private static bool Up<T>(Dictionary<T, Button> map, T id) { Button b; return map.TryGetValue(id, out b) && b.UpFrame == Time.frameCount; }
    }

    public sealed class Gyroscope
    {
        internal Gyroscope() { }
        public bool enabled { get; set; }
        /// <summary>The device attitude; the host sets it.</summary>
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    public sealed class Compass
    {
        internal Compass() { }
        public bool enabled { get; set; }
        /// <summary>Degrees from magnetic north; 0 until the host sets a reading.</summary>
        public float magneticHeading { get; set; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }
}
