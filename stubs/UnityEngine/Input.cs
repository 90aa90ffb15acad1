// Stand-in for the Unity engine: Input, holding what the host feeds (touches, mouse, keys, acceleration, location).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, LeftArrow = 276, RightArrow = 275, UpArrow = 273, DownArrow = 274 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude { get; set; }
        public float longitude { get; set; }
        public double timestamp { get; set; }
    }

    public class LocationService
    {
        public bool isEnabledByUser { get; set; }
        public LocationServiceStatus status { get; set; } = LocationServiceStatus.Stopped;
        public LocationInfo lastData { get; set; }
        /// <summary>
        /// Status goes straight to Running, whereas Unity passes through Initializing over later
        /// frames; the overload below ignores its arguments.
        /// </summary>
        public void Start() { if (isEnabledByUser) status = LocationServiceStatus.Running; }
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { Start(); }
        public void Stop() { status = LocationServiceStatus.Stopped; }
    }

    public static class Input
    {
        public static readonly List<Touch> Touches = new List<Touch>();
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static readonly HashSet<int> MouseButtons = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static LocationService location { get; private set; } = new LocationService();
        public static int touchCount { get { return Finger() ? 1 : Touches.Count; } }
        public static Touch GetTouch(int index) { return Finger() ? new Touch { position = mousePosition } : Touches[index]; }
        // on the Android player with no touches fed, the held mouse button is the finger on the screen
        static bool Finger() { return Touches.Count == 0 && MouseButtons.Contains(0) && Application.platform == RuntimePlatform.Android; }
        /// <summary>
        /// This stays true while the host keeps the key in KeysDown, whereas Unity reports it only
        /// in the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return MouseButtons.Contains(button); }

        internal static void Reset()
        {
            Touches.Clear(); KeysDown.Clear(); MouseButtons.Clear();
            mousePosition = acceleration = Vector3.zero;
            location = new LocationService();
        }
    }
}
