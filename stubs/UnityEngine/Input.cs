// Stand-in for Unity's UnityEngine.Input and KeyCode: no touches; the touch panel's `back` presses Escape for one frame and its `drag` moves the mouse with the left button held (Player.Drag).
namespace UnityEngine
{
    public static class Input
    {
        internal static bool escape;
        internal static Vector3 mouse;
        internal static bool mouseHeld;
        internal static bool mousePressed;
        internal static bool mouseReleased;

        public static bool multiTouchEnabled { get; set; }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Vector3 mousePosition
        {
            get { return mouse; }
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
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mousePressed;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseReleased;
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
