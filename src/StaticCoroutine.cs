namespace Creatures
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Runs coroutines for code that is not a script.
    /// </summary>
    public class StaticCoroutine : MonoSingleton<StaticCoroutine>
    {
        public static Coroutine DoCoroutine(IEnumerator routine)
        {
            return instance.StartCoroutine(routine);
        }

        public static void DoStopCoroutine(Coroutine routine)
        {
            instance.StopCoroutine(routine);
        }
    }
}
