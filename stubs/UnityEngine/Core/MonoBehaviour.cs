// Stand-in for UnityEngine.MonoBehaviour: the base of game scripts (coroutines, Invoke timers, print).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's MonoBehaviour, this stub has no InvokeRepeating, IsInvoking, string-named
    /// StartCoroutine or StopCoroutine overloads, and no runInBackground or useGUILayout, so
    /// scripts that call them will not compile against it.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        // ---- Coroutines ----------------------------------------------------------------------

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            return StartCoroutineCore(routine, null);
        }

        Coroutine StartCoroutineCore(IEnumerator routine, string methodName)
        {
            if (m_Destroyed || ReferenceEquals(m_GameObject, null) || !Lifecycle.LiveActive(m_GameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            m_Coroutines.Add(co);
            Lifecycle.StartCoroutine(co);
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null)
                return;
            foreach (Coroutine co in m_Coroutines.ToArray())
                if (ReferenceEquals(co.m_Root, routine))
                    co.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null)
                return;
            if (ReferenceEquals(routine.m_Owner, this))
                routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
                co.Stop();
        }

        // ---- Invoke --------------------------------------------------------------------------

        public void Invoke(string methodName, float time) => Lifecycle.AddInvoke(this, methodName, time, -1f);

        public void CancelInvoke() => Lifecycle.CancelInvoke(this, null);

        public void CancelInvoke(string methodName) => Lifecycle.CancelInvoke(this, methodName);
    }
}
