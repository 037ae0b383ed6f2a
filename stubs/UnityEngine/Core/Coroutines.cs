// Stand-in for UnityEngine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds,
// WaitUntil, WaitForEndOfFrame, CustomYieldInstruction and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing in this class reads allowSceneActivation, so it never holds back isDone, whereas in
    /// Unity false keeps a scene load from finishing until it is set back to true.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Waiting;
        internal float m_ResumeTime;
        internal int m_YieldFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Root = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            if (m_Done)
                return;
            m_Done = true;
            m_Stack.Clear();
            m_Waiting = null;
            m_Owner?.m_Coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_IsDone;

        public bool isDone => IsDoneCore();

        public bool allowSceneActivation { get; set; } = true;

        // Operations that finish by themselves (in other parts of the engine) may answer here instead.
        protected internal virtual bool IsDoneCore() => m_IsDone;

        // Marks the operation done.
        protected internal void Complete()
        {
            if (m_IsDone)
                return;
            m_IsDone = true;
        }
    }
}
