namespace Creatures
{
    using UnityEngine;

    /// <summary>
    /// Singleton of a network handler. The handler's GameObject is kept across scene changes,
    /// because its connection is; once that object is destroyed, instance makes a new one.
    /// </summary>
    public class NetSingleton<T> where T : MonoBehaviour
    {
        private static T _instance = null;

        public static T instance
        {
            get
            {
                if (null == _instance)
                {
                    GameObject handler = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(handler);
                    _instance = handler.AddComponent<T>();
                }

                return _instance;
            }
        }
    }
}
