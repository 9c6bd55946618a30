// Stand-in for Unity's UnityEngine.Input and KeyCode: no touches or mouse; the touch panel's `back` presses Escape for one frame.
namespace UnityEngine
{
    public static class Input
    {
        internal static bool escape;

        public static bool multiTouchEnabled { get; set; }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key == KeyCode.Escape && escape;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
