namespace Creatures
{
    using UnityEngine;

    /// <summary>
    /// Singleton of a script: instance finds the one in the scene, or makes a GameObject named
    /// after the script and adds it, which wakes it.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance = null;

        public static T instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = FindObjectOfType<T>();
                }

                if (null == _instance)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Subclasses that have their own OnDestroy call this one through base.
        /// </summary>
        protected void OnDestroy()
        {
            if (this == _instance)
            {
                _instance = null;
            }
        }
    }
}
