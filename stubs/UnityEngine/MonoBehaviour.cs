// Stand-in for Unity's UnityEngine.MonoBehaviour: a script whose messages, coroutines and invokes the frame loop runs.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Hands coroutines and timed invokes to Player, whose frame loop steps them each frame;
    /// methods named by a string are found by reflection, of any access, matched by name and
    /// argument count.
    /// </summary>
    public abstract class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Player.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        /// <summary>Starts the named method as a coroutine; only this form can be stopped by name.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object routine = value == null ? Player.Call(this, methodName) : Player.Call(this, methodName, value);
            if (!(routine is IEnumerator))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Player.StartCoroutine(this, (IEnumerator)routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Player.StopCoroutines(this, c => c.routine == routine);
        }

        public void StopCoroutine(string methodName)
        {
            Player.StopCoroutines(this, c => c.methodName == methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Player.StopCoroutines(this, c => c == routine);
        }

        public void StopAllCoroutines()
        {
            Player.StopCoroutines(this, c => true);
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        /// <summary>Calls the method after time seconds, then every repeatRate seconds (never again if 0).</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Player.invokes.Add(new Player.Invocation { owner = this, methodName = methodName, due = Time.now + time, repeatRate = repeatRate, madeFrame = Player.frameCount, time = time });
        }

        public void CancelInvoke()
        {
            Player.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        }

        public void CancelInvoke(string methodName)
        {
            Player.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.methodName == methodName);
        }
    }
}
