// Stand-in for Unity's engine (Input, Touch, KeyCode, LocationService, TouchScreenKeyboard): part of the
// stand-in, not Unity's code. There is no input device: no buttons, no keys; the touches are those that
// PlayerLoop.Touches holds (none unless a test puts a finger there). As on a phone, the first touch is also
// the mouse's left button (down while it lasts, its press on its first frame, its release on its last).
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, F1 = 282, F11 = 292, F12 = 293, Mouse0 = 323, Mouse1 = 324 }

    public enum LocationServiceStatus { Stopped = 0, Initializing = 1, Running = 2, Failed = 3 }

    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public struct LocationInfo
    {
        public float latitude { get { return 0f; } }
        public float longitude { get { return 0f; } }
        public float altitude { get { return 0f; } }
        public float horizontalAccuracy { get { return 0f; } }
        public double timestamp { get { return 0d; } }
    }

    public sealed class LocationService
    {
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData { get { return new LocationInfo(); } }
        /// <summary>
        /// Start always sets Failed at once, and lastData is all zeros, unlike Unity, where Start
        /// moves the status to Initializing and then to Running on a device with location enabled.
        /// </summary>
        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { status = LocationServiceStatus.Failed; }
        public void Stop() { status = LocationServiceStatus.Stopped; }
    }

    public sealed class Input
    {
        static readonly LocationService s_Location = new LocationService();

        static Vector3 s_MousePosition;

        public static Vector3 mousePosition { get { if (touchCount > 0) s_MousePosition = GetTouch(0).position; return s_MousePosition; } }
        public static int touchCount { get { return PlayerLoop.Touches.Count; } }
        public static Touch[] touches { get { return PlayerLoop.Touches.ToArray(); } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static string inputString { get { return string.Empty; } }
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }
        public static LocationService location { get { return s_Location; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= PlayerLoop.Touches.Count) throw new ArgumentException("Index out of bounds.");
            return PlayerLoop.Touches[index];
        }
        public static bool GetMouseButton(int button) { return button == 0 && touchCount > 0 && GetTouch(0).phase != TouchPhase.Ended && GetTouch(0).phase != TouchPhase.Canceled; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && touchCount > 0 && GetTouch(0).phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && touchCount > 0 && (GetTouch(0).phase == TouchPhase.Ended || GetTouch(0).phase == TouchPhase.Canceled); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
    }

    public sealed class TouchScreenKeyboard
    {
        TouchScreenKeyboard(string text) { this.text = text; active = true; }

        public string text { get; set; }
        public bool active { get; set; }
        /// <summary>
        /// Nothing sets done here, so it stays false, whereas Unity sets it once the user finishes
        /// typing and closes the keyboard.
        /// </summary>
        public bool done { get; private set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline) { return new TouchScreenKeyboard(text); }
    }
}
