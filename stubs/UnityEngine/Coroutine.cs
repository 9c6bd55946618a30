// Stand-in for Unity's UnityEngine.Coroutine: a running coroutine that another can yield on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        /// <summary>The routine and the nested routines it yielded, innermost on top.</summary>
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        internal object wait;
        internal int yieldFrame;
        internal double resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        /// <summary>Whether what it yielded (other than end of frame) lets it go on this frame.</summary>
        internal bool Ready()
        {
            if (wait is WaitForSeconds)
                return Time.now >= resumeTime - 1e-6;
            if (wait is CustomYieldInstruction instruction)
                return !instruction.keepWaiting;
            if (wait is Coroutine other)
                return other.done;
            return !(wait is WaitForEndOfFrame);
        }
    }
}
