// Stand-in machinery for Unity's SendMessage family: methods found by name on an object's components,
// at any access level, taking no parameter or one.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        // Methods of that name with at most one parameter, most derived first.
        static MethodInfo[] Candidates(Type type, string name)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue((type, name), out MethodInfo[] found))
                    return found;
                var list = new List<MethodInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(flags))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                            list.Add(m);
                found = list.ToArray();
                s_Cache[(type, name)] = found;
                return found;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            MethodInfo[] all = Candidates(type, name);
            foreach (MethodInfo m in all)
                if (m.GetParameters().Length == parameterCount)
                    return m;
            return all.Length > 0 ? all[0] : null;
        }

        static MethodInfo Pick(Type type, string name, object value)
        {
            MethodInfo zero = null;
            MethodInfo nullable = null;
            foreach (MethodInfo m in Candidates(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    zero ??= m;
                    continue;
                }
                Type pt = ps[0].ParameterType;
                if (value != null && pt.IsInstanceOfType(value))
                    return m;
                if (value == null)
                    nullable ??= m;
            }
            return zero ?? nullable;
        }

        // Calls the method on every component of go; true if one had it.
        internal static bool Send(GameObject go, string methodName, object value)
        {
            if (go.m_Destroyed || !go.activeInHierarchy)
                return false;
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || c is Transform)
                    continue;
                MethodInfo m = Pick(c.GetType(), methodName, value);
                if (m == null)
                    continue;
                received = true;
                object[] args = null;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1)
                {
                    object arg = value;
                    if (arg == null && ps[0].ParameterType.IsValueType)
                        arg = Activator.CreateInstance(ps[0].ParameterType);
                    args = new[] { arg };
                }
                Lifecycle.Call(c, m, args);
            }
            return received;
        }
    }
}
