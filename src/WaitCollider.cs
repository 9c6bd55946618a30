namespace Creatures
{
    using System.Collections.Generic;

    /// <summary>
    /// The wait box: a screen-wide collider that blocks touches while a request or another wait is
    /// pending. Each Open with a key needs a Close with the same key; the box stays up while any
    /// is open.
    /// </summary>
    public class WaitCollider : MonoSingleton<WaitCollider>
    {
        private static List<int> _openKeys = new List<int>();

        /// <summary>
        /// Made by a look-up of instance before any Open, the box starts hidden.
        /// </summary>
        void Awake()
        {
            gameObject.SetActive(0 < _openKeys.Count);
        }

        public static void Open(int key = 0)
        {
            _openKeys.Add(key);
            instance.gameObject.SetActive(true);
        }

        public static void Close(int key = 0)
        {
            _openKeys.Remove(key);

            if (0 == _openKeys.Count)
            {
                instance.gameObject.SetActive(false);
            }
        }
    }
}
