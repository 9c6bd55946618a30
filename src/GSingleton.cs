namespace Creatures
{
    /// <summary>
    /// Singleton of a plain class: the one instance is made on first use of instance.
    /// </summary>
    public class GSingleton<T> where T : class, new()
    {
        private static T _instance = null;

        public static T instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new T();
                }

                return _instance;
            }
        }
    }
}
