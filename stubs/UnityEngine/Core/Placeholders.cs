// Stand-in machinery for Unity's scene and prefab files (none are written): builds a scene or prefab root of
// a component type and gives every unset serialized field of an engine-object type a placeholder - a child
// GameObject named after the field carrying the field's component type, or a blank asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    internal static class Placeholders
    {
        // Game components on placeholders are filled in turn, down to this depth.
        internal const int MaxDepth = 5;

        static readonly Dictionary<(Type, string), int> s_Lengths = new Dictionary<(Type, string), int>();
        static readonly Dictionary<string, Type> s_TypesByName = new Dictionary<string, Type>();
        static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>();

        // Fields holding a prefab (by the game's naming) get a prefab asset of their own, not a child.
        static readonly Regex s_PrefabName = new Regex("(Prefab|prefab|Prefeb|Template|template|Pre)$");

        internal static void SetLength(Type type, string field, int length)
        {
            lock (s_Lengths)
                s_Lengths[(type, field)] = length;
        }

        static readonly HashSet<(Type, string)> s_Inactive = new HashSet<(Type, string)>();

        internal static void SetInactive(Type type, string field)
        {
            lock (s_Inactive)
                s_Inactive.Add((type, field));
        }

        // Whether the set marks the field of owner (or of a type it derives from).
        static bool Marks(HashSet<(Type, string)> set, Type owner, string field)
        {
            lock (set)
                foreach ((Type, string) key in set)
                    if (key.Item2 == field && key.Item1.IsAssignableFrom(owner))
                        return true;
            return false;
        }

        static readonly HashSet<(Type, string)> s_Prefabs = new HashSet<(Type, string)>();

        internal static void SetPrefab(Type type, string field)
        {
            lock (s_Prefabs)
                s_Prefabs.Add((type, field));
        }

        static readonly Dictionary<(Type, string), List<(string, Func<IList>)>> s_Values =
            new Dictionary<(Type, string), List<(string, Func<IList>)>>();

        internal static void SetValues(Type type, string field, string member, Func<IList> values)
        {
            lock (s_Values)
            {
                if (!s_Values.TryGetValue((type, field), out List<(string, Func<IList>)> list))
                    s_Values[(type, field)] = list = new List<(string, Func<IList>)>();
                list.Add((member, values));
            }
        }

        static readonly List<(Type, string, Type)> s_Components = new List<(Type, string, Type)>();

        internal static void SetComponent(Type type, string child, Type extra)
        {
            lock (s_Components)
                s_Components.Add((type, child, extra));
        }

        // Sets the serialized member (field or property) of an element to value, as the inspector holds it.
        static void SetMember(object target, string member, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, flags | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
                PropertyInfo p = t.GetProperty(member, flags | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, value);
                    return;
                }
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        // ---- Types ---------------------------------------------------------------------------

        static IEnumerable<Type> AllTypes()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic)
                    continue;
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                    if (t != null)
                        yield return t;
            }
        }

        // A type with this simple name deriving from baseType; game types before stand-in ones.
        internal static Type FindTypeByName(string name, Type baseType)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            string key = baseType.FullName + ":" + name;
            lock (s_TypesByName)
            {
                if (s_TypesByName.TryGetValue(key, out Type found))
                    return found;
                foreach (Type t in AllTypes())
                {
                    if (t.Name != name || !baseType.IsAssignableFrom(t) || t.IsGenericTypeDefinition)
                        continue;
                    if (found == null || SerializedState.IsStandIn(found) && !SerializedState.IsStandIn(t))
                        found = t;
                }
                s_TypesByName[key] = found;
                return found;
            }
        }

        // The type itself if it can be made, else a concrete subclass (one whose name contains hint first).
        internal static Type Concrete(Type type, string hint = null)
        {
            if (!type.IsAbstract && !type.IsInterface && !type.IsGenericTypeDefinition)
                return type;
            lock (s_Concrete)
            {
                if (hint == null && s_Concrete.TryGetValue(type, out Type cached))
                    return cached;
                var candidates = new List<Type>();
                foreach (Type t in AllTypes())
                    if (type.IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters)
                        candidates.Add(t);
                candidates.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
                Type pick = null;
                if (hint != null)
                    pick = candidates.Find(t => t.Name.IndexOf(hint, StringComparison.OrdinalIgnoreCase) >= 0);
                // An engine base type (Graphic) stands for an engine component, a game base type for a game one.
                pick ??= candidates.Find(t => SerializedState.IsStandIn(t) == SerializedState.IsStandIn(type));
                pick ??= candidates.Count > 0 ? candidates[0] : null;
                if (hint == null)
                    s_Concrete[type] = pick;
                return pick;
            }
        }

        // ---- Objects -------------------------------------------------------------------------

        static GameObject NewObject(string name, int depth)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.m_IsPlaceholder = true;
            go.m_PlaceholderDepth = depth;
            return go;
        }

        // A prefab asset: a root of the given component type (or none), filled, with no object life.
        internal static GameObject BuildPrefab(string name, Type rootType)
        {
            Lifecycle.s_Suspend++;
            try
            {
                GameObject go = NewObject(name, 0);
                Lifecycle.MakeAsset(go);
                if (rootType != null)
                {
                    Component c = go.AddComponent(rootType);
                    if (c != null)
                        Fill(c, 0);
                }
                return go;
            }
            finally
            {
                Lifecycle.s_Suspend--;
            }
        }

        // While a scene is built: its components so far, which later fields of the scene link to (see SceneObject).
        static List<Component> s_Scene;

        // The objects of a scene: a root named after the scene with the first type, one root for each other.
        internal static void BuildScene(string name, Type[] rootTypes, int sceneHandle)
        {
            var roots = new List<GameObject>();
            Lifecycle.s_Suspend++;
            s_Scene = new List<Component>();
            try
            {
                for (int i = 0; i < rootTypes.Length; i++)
                {
                    Type t = rootTypes[i];
                    GameObject go = NewObject(i == 0 ? name : t?.Name ?? name, 0);
                    Lifecycle.AddRoot(go, sceneHandle);
                    roots.Add(go);
                    if (t == null)
                        continue;
                    Component c = go.AddComponent(t);
                    if (c != null)
                    {
                        s_Scene.Add(c);
                        Fill(c, 0);
                    }
                }
            }
            finally
            {
                s_Scene = null;
                Lifecycle.s_Suspend--;
            }
            if (Lifecycle.s_Suspend == 0)
                foreach (GameObject go in roots)
                    Lifecycle.ActivateTree(go);
        }

        // GetComponent on a placeholder object: the prefab it stands for would hold the component.
        internal static Component AddAskedComponent(GameObject go, Type type)
        {
            if (go.m_Destroyed || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
                return null;
            Type concrete = Concrete(type);
            if (concrete == null)
                return null;
            Component c;
            Lifecycle.s_Suspend++;
            try
            {
                c = go.AddComponent(concrete);
                if (c != null && !(c is Transform))
                    Fill(c, go.m_PlaceholderDepth);
            }
            finally
            {
                Lifecycle.s_Suspend--;
            }
            if (Lifecycle.s_Suspend == 0)
                Lifecycle.ActivateTree(go);
            return c;
        }

        // Transform.Find on a placeholder object: the prefab it stands for would hold a child of that name.
        internal static Transform AddAskedChild(GameObject host, string name)
        {
            if (host.m_Destroyed)
                return null;
            GameObject go = NewObject(name, host.m_PlaceholderDepth + 1);
            go.m_Transform.SetParent(host.m_Transform, false);
            return go.m_Transform;
        }

        // ---- Fields --------------------------------------------------------------------------

        // Gives c's unset serialized fields their placeholders (engine-object fields), and, for game types,
        // empty strings, lists and arrays and new serializable objects, as Unity's deserialization leaves them.
        internal static void Fill(Component c, int depth)
        {
            if (depth >= MaxDepth)
                return;
            bool game = !SerializedState.IsStandIn(c.GetType());
            FillFields(c, c.GetType(), c.m_GameObject, depth, game, 0);
            List<(Type, string, Type)> extras;
            lock (s_Components)
                extras = s_Components.FindAll(e => e.Item1.IsInstanceOfType(c));
            foreach ((Type _, string child, Type extra) in extras)
            {
                GameObject go = c.m_GameObject.m_Transform.Find(child).m_GameObject;
                if (go.m_Components.Exists(extra.IsInstanceOfType))
                    continue;
                Component added = go.AddComponent(extra);
                s_Scene?.Add(added);
                Fill(added, depth + 1);
            }
        }

        static void FillFields(object target, Type type, GameObject host, int depth, bool game, int nesting)
        {
            FieldInfo[] fields = game ? SerializedState.SerializedFields(type) : SerializedState.DataFields(type);
            foreach (FieldInfo f in fields)
            {
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (SerializedState.IsObjectType(ft))
                {
                    if (value is Object o && !ReferenceEquals(o, null))
                        continue;
                    // A stand-in's asset field gets a blank asset only where it is [SerializeField]
                    // (a scene's video player holds its clip).
                    if (!game && ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft) &&
                        !SerializedState.HasAttribute(f, "SerializeField"))
                        continue;
                    Object ph = Make(host, f.Name, ft, depth + 1, prefab: Marks(s_Prefabs, type, f.Name));
                    if (ph != null)
                        f.SetValue(target, ph);
                    foreach ((string member, IList given) in ValuesOf(type, f.Name))
                        if (ph != null && given.Count > 0)
                            SetMember(ph, member, given[0]);
                    GameObject made = ph as GameObject ?? (ph as Component)?.m_GameObject;
                    if (made != null && made.m_Transform.parent == host.m_Transform && Marks(s_Inactive, type, f.Name))
                        made.m_ActiveSelf = false;
                    continue;
                }
                if (!game)
                    continue;
                if (ft == typeof(string))
                {
                    if (value == null)
                        f.SetValue(target, "");
                    continue;
                }
                Type element = SerializedState.ElementType(ft);
                if (element != null)
                {
                    if (value == null)
                        f.SetValue(target, MakeCollection(ft, element, host, f, type, depth));
                    continue;
                }
                if (!ft.IsValueType && nesting < 5)
                {
                    if (value == null)
                    {
                        value = SerializedState.New(ft);
                        f.SetValue(target, value);
                    }
                    FillFields(value, ft, host, depth, true, nesting + 1);
                }
            }
        }

        // The serialized values given for the elements of the field of owner (SetValues).
        static List<(string, IList)> ValuesOf(Type owner, string field)
        {
            var values = new List<(string, IList)>();
            lock (s_Values)
                foreach (KeyValuePair<(Type, string), List<(string, Func<IList>)>> kv in s_Values)
                    if (kv.Key.Item2 == field && kv.Key.Item1.IsAssignableFrom(owner))
                        foreach ((string member, Func<IList> get) in kv.Value)
                            values.Add((member, get()));
            return values;
        }

        static object MakeCollection(Type ft, Type element, GameObject host, FieldInfo f, Type owner, int depth)
        {
            int length = 0;
            lock (s_Lengths)
                foreach (KeyValuePair<(Type, string), int> kv in s_Lengths)
                    if (kv.Key.Item2 == f.Name && kv.Key.Item1.IsAssignableFrom(owner))
                        length = kv.Value;
            List<(string, IList)> values = ValuesOf(owner, f.Name);
            foreach ((string, IList) v in values)
                length = Math.Max(length, v.Item2.Count);
            var items = new List<object>();
            for (int i = 0; i < length; i++)
            {
                if (SerializedState.IsObjectType(element))
                    items.Add(Make(host, f.Name, element, depth + 1, false));
                else if (element == typeof(string))
                    items.Add("");
                else if (element.IsValueType)
                    items.Add(Activator.CreateInstance(element));
                else
                {
                    object item = SerializedState.New(element);
                    FillFields(item, element, host, depth, true, 1);
                    items.Add(item);
                }
                foreach ((string member, IList given) in values)
                    if (i < given.Count && items[i] != null)
                        SetMember(items[i], member, given[i]);
            }
            if (ft.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(items[i], i);
                return array;
            }
            var list = (IList)Activator.CreateInstance(ft);
            foreach (object item in items)
                list.Add(item);
            return list;
        }

        // A placeholder for a field named name of type ft, held by host.
        static Object Make(GameObject host, string name, Type ft, int depth, bool link = true, bool prefab = false)
        {
            string objectName = CleanName(name);
            if (ft == typeof(GameObject))
                return NewChild(host, objectName, depth, prefab);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                Component linked = link && !prefab ? SceneObject(host, objectName, ft) : null;
                if (linked != null)
                    return linked;
                Type concrete = Concrete(ft);
                if (concrete == null)
                    return null;
                GameObject go = NewChild(host, objectName, depth, prefab);
                if (typeof(Transform).IsAssignableFrom(concrete))
                    return go.m_Transform;
                Component c = go.AddComponent(concrete);
                if (c != null)
                {
                    s_Scene?.Add(c);
                    Fill(c, depth);
                }
                return c;
            }
            if (ft == typeof(Object))
                return null;
            return Resources.BlankAsset(ft, objectName);
        }

        // In a scene being built, a field of a game type or of a control (button, toggle, input field) that the
        // scene already holds links to it, as a scene file links the objects of one scene: to the one named
        // as the field (case and a leading '_' aside), else to the scene's only one of that game type.
        // Other engine components (texts, images), transforms, list items and fields inside prefab assets
        // get placeholders of their own.
        static Component SceneObject(GameObject host, string name, Type ft)
        {
            if (s_Scene == null || typeof(Transform).IsAssignableFrom(ft) || Lifecycle.IsInAssetTree(host) ||
                SerializedState.IsStandIn(ft) && !typeof(UI.Selectable).IsAssignableFrom(ft))
                return null;
            List<Component> found = s_Scene.FindAll(c => !ReferenceEquals(c, null) && ft.IsInstanceOfType(c));
            Component named = found.Find(c => string.Equals(c.m_GameObject.m_Name, name.TrimStart('_'), StringComparison.OrdinalIgnoreCase));
            if (named != null)
                return named;
            return found.Count == 1 && !SerializedState.IsStandIn(ft) ? found[0] : null;
        }

        static string CleanName(string fieldName)
        {
            if (fieldName.StartsWith("<", StringComparison.Ordinal) && fieldName.IndexOf('>') > 0)
                return fieldName.Substring(1, fieldName.IndexOf('>') - 1);
            return fieldName;
        }

        static GameObject NewChild(GameObject host, string name, int depth, bool prefab = false)
        {
            GameObject go = NewObject(name, depth);
            if (prefab || s_PrefabName.IsMatch(name))
                Lifecycle.MakeAsset(go);
            else
                go.m_Transform.SetParent(host.m_Transform, false);
            return go;
        }
    }
}
