// Stand-in for the Unity engine's device input, frame time and application settings. Input is one
// pointer that the host sets with Host.Pointer: it is both the first touch and mouse button 0, and
// its edges (Began, Down, Up, Ended) hold for one frame. Leaves out other devices and buttons,
// multi-touch and real time: each frame lasts one fixed step.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool _down, _wasDown, _next;
        static Vector3 _nextPosition, _previousPosition;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => _down || _wasDown ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            var phase = !_wasDown ? TouchPhase.Began
                : !_down ? TouchPhase.Ended
                : (mousePosition - _previousPosition).sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { phase = phase };
        }

        public static bool GetMouseButton(int button) => button == 0 && _down;
        public static bool GetMouseButtonDown(int button) => button == 0 && _down && !_wasDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && !_down && _wasDown;

        internal static void Set(bool down, Vector3 position)
        {
            _next = down;
            _nextPosition = position;
        }

        internal static void NextFrame()
        {
            _wasDown = _down;
            _down = _next;
            _previousPosition = mousePosition;
            mousePosition = _nextPosition;
        }
    }

    public static class Time
    {
        /// <summary>The host's fixed step; a frame lasts one step, so Update sees it too.</summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => fixedDeltaTime;
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
    }
}
