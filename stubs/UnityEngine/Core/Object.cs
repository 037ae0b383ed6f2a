// Stand-in for UnityEngine.Object: the base of every engine object (name, instance id, life and death,
// Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType) and Unity's "destroyed equals null" rule.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Engine objects count as equal to null once their m_Destroyed flag is set, and both == and
    /// the bool conversion read that flag. Destroy and DestroyImmediate hand objects to Lifecycle,
    /// Instantiate goes through Cloner, and the Find methods read from Lifecycle.
    /// </summary>
    public class Object
    {
        static int s_NextInstanceId;

        internal int m_InstanceID;
        internal string m_Name;
        internal bool m_Destroyed;
        internal bool m_DestroyPending;

        public Object()
        {
            m_InstanceID = Interlocked.Increment(ref s_NextInstanceId);
        }

        public string name
        {
            get
            {
                if (this is Component c && !ReferenceEquals(c.m_GameObject, null))
                    return c.m_GameObject.m_Name;
                return m_Name ?? string.Empty;
            }
            set
            {
                if (this is Component c && !ReferenceEquals(c.m_GameObject, null))
                    c.m_GameObject.m_Name = value;
                else
                    m_Name = value;
            }
        }

        public int GetInstanceID()
        {
            if (m_InstanceID == 0)
                m_InstanceID = Interlocked.Increment(ref s_NextInstanceId);
            return m_InstanceID;
        }

        internal bool IsAlive => !m_Destroyed;

        public override int GetHashCode() => GetInstanceID();

        public override bool Equals(object other)
        {
            if (other is Object o)
                return CompareBaseObjects(this, o);
            return other == null && !IsAlive;
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = ReferenceEquals(lhs, null) || lhs.m_Destroyed;
            bool rhsNull = ReferenceEquals(rhs, null) || rhs.m_Destroyed;
            if (lhsNull && rhsNull) return true;
            if (lhsNull || rhsNull) return false;
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);
        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);
        public static implicit operator bool(Object exists) => !CompareBaseObjects(exists, null);

        // ---- Destroy -------------------------------------------------------------------------

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
                return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            Lifecycle.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so assets are destroyed like scene
        /// objects. Unity refuses to destroy an asset this way unless the argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
                return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            Lifecycle.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (ReferenceEquals(go, null) || go.m_Destroyed)
                return;
            if (!ReferenceEquals(go.transform.parent, null))
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_SceneHandle = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        // ---- Instantiate ---------------------------------------------------------------------

        public static Object Instantiate(Object original)
        {
            CheckOriginal(original);
            return Cloner.Instantiate(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            CheckOriginal(original);
            return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);

        static void CheckOriginal(Object original)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
        }

        // ---- Find ----------------------------------------------------------------------------

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);

        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in Lifecycle.FindObjects(type, includeInactive))
                return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (Object o in Lifecycle.FindObjects(typeof(T), includeInactive))
                list.Add((T)o);
            return list.ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
