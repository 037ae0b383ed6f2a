// Stand-in machinery for Unity's serialization rules: which fields a prefab, scene or asset holds
// (public or [SerializeField], of a serializable type), how Instantiate copies them, and how data assets
// are read from JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class SerializedState
    {
        static readonly HashSet<string> s_StandInAssemblies = new HashSet<string>
        {
            "UnityEngine", "DOTween", "Spine", "Facebook.Unity", "Android", "SimpleJSON", "GameServer", "UnityPlayer"
        };

        // Types of the engine and plug-in stand-ins: their whole state counts as serialized (Unity keeps
        // the state of its own components natively).
        internal static bool IsStandIn(Type t) => s_StandInAssemblies.Contains(t.Assembly.GetName().Name);

        static bool IsEngineBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) ||
            t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(ScriptableObject) || t == typeof(object) ||
            t == typeof(ValueType);

        static readonly Dictionary<Type, FieldInfo[]> s_AllFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_SerializedFields = new Dictionary<Type, FieldInfo[]>();

        // Instance fields declared on the type and its bases, down to the engine's own base classes.
        internal static FieldInfo[] AllFields(Type type)
        {
            lock (s_AllFields)
            {
                if (s_AllFields.TryGetValue(type, out FieldInfo[] fields))
                    return fields;
                var list = new List<FieldInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                    list.AddRange(t.GetFields(flags));
                fields = list.ToArray();
                s_AllFields[type] = fields;
                return fields;
            }
        }

        internal static bool HasAttribute(MemberInfo m, string name)
        {
            foreach (object a in m.GetCustomAttributes(true))
                if (a.GetType().Name == name)
                    return true;
            return false;
        }

        // Fields Unity would serialize: public or [SerializeField], not static, readonly, const or [NonSerialized],
        // of a serializable type.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_SerializedFields)
            {
                if (s_SerializedFields.TryGetValue(type, out FieldInfo[] fields))
                    return fields;
                var list = new List<FieldInfo>();
                foreach (FieldInfo f in AllFields(type))
                {
                    if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0)
                        continue;
                    // A [SerializeReference] field still has to pass IsSerializableType below. So
                    // one typed as an interface or abstract class is left out here, though Unity
                    // serializes such fields by the runtime type of the value they hold.
                    if (!f.IsPublic && !HasAttribute(f, "SerializeField") && !HasAttribute(f, "SerializeReference"))
                        continue;
                    if (!IsSerializableType(f.FieldType))
                        continue;
                    list.Add(f);
                }
                fields = list.ToArray();
                s_SerializedFields[type] = fields;
                return fields;
            }
        }

        static readonly Dictionary<Type, FieldInfo[]> s_DataFields = new Dictionary<Type, FieldInfo[]>();

        // Fields a data file may set: public or [SerializeField], not static, const or [NonSerialized].
        internal static FieldInfo[] DataFields(Type type)
        {
            lock (s_DataFields)
            {
                if (s_DataFields.TryGetValue(type, out FieldInfo[] fields))
                    return fields;
                var list = new List<FieldInfo>();
                foreach (FieldInfo f in AllFields(type))
                    if (!f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0 &&
                        (f.IsPublic || HasAttribute(f, "SerializeField") || HasAttribute(f, "SerializeReference")))
                        list.Add(f);
                fields = list.ToArray();
                s_DataFields[type] = fields;
                return fields;
            }
        }

        internal static bool IsObjectType(Type t) => typeof(Object).IsAssignableFrom(t);

        internal static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1)
                return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return t.GetGenericArguments()[0];
            return null;
        }

        static bool IsSerializableClass(Type t) =>
            !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericTypeDefinition &&
            t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && ElementType(t) == null;

        internal static bool IsSerializableType(Type t) => IsSerializableType(t, true);

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (IsObjectType(t))
                return true;
            Type element = ElementType(t);
            if (element != null)
                return allowCollection && IsSerializableType(element, false);
            if (t.IsValueType)
                return IsStandIn(t) || t.IsDefined(typeof(SerializableAttribute), false);
            return IsSerializableClass(t);
        }

        // Plain data kept by stand-in components: values, strings, engine objects and lists of them,
        // serializable classes but events (their listeners are added at run time, as in Unity).
        static bool IsStandInState(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || IsObjectType(t))
                return true;
            Type element = ElementType(t);
            if (element != null)
                return IsStandInState(element) && ElementType(element) == null;
            if (IsUnityEvent(t))
                return false;
            return IsSerializableClass(t);
        }

        static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.Name == "UnityEventBase")
                    return true;
            return false;
        }

        // ---- Copy (Instantiate) --------------------------------------------------------------

        // Copies the state Unity would copy from src to dst (same type), re-pointing references to objects
        // of the copied tree (map) to their copies.
        internal static void CopyState(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            Type type = src.GetType();
            if (IsStandIn(type))
            {
                foreach (FieldInfo f in AllFields(type))
                {
                    if (f.IsInitOnly && !f.FieldType.IsValueType)
                        continue;
                    if (!IsStandInState(f.FieldType))
                        continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth));
                }
                return;
            }
            foreach (FieldInfo f in SerializedFields(type))
                f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth));
        }

        internal static object CloneValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            // A null field of a [Serializable] class type stays null in the copy. In Unity, plain
            // (non-SerializeReference) serialization has no null for custom classes, so
            // Instantiate gives such a field a new default instance.
            if (value == null)
                return null;
            if (value is Object o)
                return map != null && map.TryGetValue(o, out Object copy) ? copy : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType)
                return value;
            if (depth > 10)
                return null;
            if (value is Array array && t.GetArrayRank() == 1)
            {
                Type et = t.GetElementType();
                Array copy = Array.CreateInstance(et, array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CloneValue(array.GetValue(i), et, map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    copy.Add(CloneValue(item, et, map, depth + 1));
                return copy;
            }
            // Each occurrence of a serializable class value becomes a separate copy, even for
            // [SerializeReference] fields. Unity keeps shared references there, so two such fields
            // that point to one instance point to one shared copy after Instantiate.
            if (IsSerializableClass(t))
            {
                object copy = New(t);
                CopyState(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        internal static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        // ---- JSON (data assets) --------------------------------------------------------------

        // Fills the serialized fields of target from a JSON object whose keys are field names (any case).
        internal static void FillFromJson(object target, JsonElement json, int depth = 0)
        {
            if (json.ValueKind != JsonValueKind.Object)
                return;
            FieldInfo[] fields = IsStandIn(target.GetType()) ? AllFields(target.GetType()) : DataFields(target.GetType());
            foreach (JsonProperty p in json.EnumerateObject())
            {
                FieldInfo f = FindField(fields, p.Name);
                if (f == null || f.IsInitOnly)
                    continue;
                object current = f.GetValue(target);
                f.SetValue(target, FromJson(p.Value, f.FieldType, current, depth + 1));
            }
        }

        static FieldInfo FindField(FieldInfo[] fields, string name)
        {
            foreach (FieldInfo f in fields)
                if (f.Name == name)
                    return f;
            foreach (FieldInfo f in fields)
                if (string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
                    return f;
            string bare = name.TrimStart('_');
            foreach (FieldInfo f in fields)
            {
                string fn = f.Name;
                if (fn.StartsWith("m_", StringComparison.Ordinal))
                    fn = fn.Substring(2);
                if (fn.StartsWith("<", StringComparison.Ordinal) && fn.IndexOf('>') > 0)
                    fn = fn.Substring(1, fn.IndexOf('>') - 1);
                if (string.Equals(fn.TrimStart('_'), bare, StringComparison.OrdinalIgnoreCase))
                    return f;
            }
            return null;
        }

        internal static object FromJson(JsonElement e, Type type, object current, int depth)
        {
            if (depth > 30)
                return current;
            Type nullable = Nullable.GetUnderlyingType(type);
            if (nullable != null)
            {
                if (e.ValueKind == JsonValueKind.Null)
                    return null;
                type = nullable;
            }
            if (e.ValueKind == JsonValueKind.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False)
                    return e.GetBoolean();
                if (e.ValueKind == JsonValueKind.Number)
                    return e.GetDouble() != 0;
                return bool.Parse(e.GetString());
            }
            if (type.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.String)
                    return Enum.Parse(type, e.GetString(), true);
                return Enum.ToObject(type, e.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                if (type == typeof(char))
                {
                    string s = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                    return s.Length > 0 ? s[0] : '\0';
                }
                string raw = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                return Convert.ChangeType(double.Parse(raw, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            if (IsObjectType(type))
            {
                if (e.ValueKind == JsonValueKind.String)
                    return Resources.Load(e.GetString(), type);
                return current;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                if (e.ValueKind != JsonValueKind.Array)
                    return current;
                var items = new List<object>();
                foreach (JsonElement item in e.EnumerateArray())
                    items.Add(FromJson(item, element, null, depth + 1));
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                    list.Add(item);
                return list;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>) && e.ValueKind == JsonValueKind.Object)
            {
                Type[] args = type.GetGenericArguments();
                var dict = (IDictionary)Activator.CreateInstance(type);
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    object key = args[0] == typeof(string) ? p.Name : Convert.ChangeType(p.Name, args[0], CultureInfo.InvariantCulture);
                    dict[key] = FromJson(p.Value, args[1], null, depth + 1);
                }
                return dict;
            }
            if (e.ValueKind == JsonValueKind.Object && !type.IsInterface && !type.IsAbstract)
            {
                object target = current ?? New(type);
                FillFromJson(target, e, depth);
                return target;
            }
            return current;
        }
    }
}
