// Stand-in for UnityEngine.JsonUtility: JSON of an object's serialized fields (public, or [SerializeField]), as Unity writes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return string.Empty;
            Type type = obj.GetType();
            if (!IsSerializableObject(type))
                throw new ArgumentException("JsonUtility.ToJson: " + type.FullName + " is not a serializable class or struct");
            JsonNode node = WriteObject(obj, type, 0);
            return node.ToJsonString(new JsonSerializerOptions
            {
                WriteIndented = prettyPrint,
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            });
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (!IsSerializableObject(type))
                throw new ArgumentException("JsonUtility.FromJson: " + type.FullName + " is not a serializable class or struct");
            JsonObject root = Parse(json);
            object obj = NewInstance(type);
            return ReadObject(root, obj, type, 0);
        }

        private const int MaxDepth = 10;

        private static JsonObject Parse(string json)
        {
            JsonNode node;
            try
            {
                node = JsonNode.Parse(json, documentOptions: new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            if (!(node is JsonObject obj))
                throw new ArgumentException("JSON must represent an object type.");
            return obj;
        }

        // The fields Unity serializes: instance fields that are public or [SerializeField], not [NonSerialized],
        // not readonly/const, of a type Unity serializes; base classes first.
        private static List<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            var fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                        continue;
                    // Auto-property backing fields are skipped here even under [field:
                    // SerializeField]. Unity serializes those under the backing field's name.
                    if (f.IsDefined(typeof(CompilerGeneratedAttribute), false))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    if (!IsSerializableFieldType(f.FieldType))
                        continue;
                    fields.Add(f);
                }
            }
            return fields;
        }

        private static bool IsUnityObject(Type type) => typeof(Object).IsAssignableFrom(type);

        private static bool IsSerializableObject(Type type)
        {
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum || type.IsArray || type.IsAbstract && !IsUnityObject(type))
                return false;
            if (typeof(IList).IsAssignableFrom(type))
                return false;
            return true;
        }

        private static bool IsSerializableFieldType(Type type)
        {
            if (IsLeaf(type) || IsUnityObject(type))
                return true;
            Type element = ElementType(type);
            if (element != null)
                return ElementType(element) == null && (IsLeaf(element) || IsUnityObject(element) || IsCustom(element));
            return IsCustom(type);
        }

        private static bool IsLeaf(Type type) => type.IsPrimitive || type == typeof(string) || type.IsEnum || IsEngineValue(type);

        private static bool IsEngineValue(Type type)
        {
            return type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Quaternion)
                || type == typeof(Color) || type == typeof(Color32) || type == typeof(Rect) || type == typeof(Vector2Int);
        }

        private static bool IsCustom(Type type)
        {
            if (type.IsGenericType || type.IsAbstract || type.IsInterface || type.IsPointer)
                return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
                return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return type.GetGenericArguments()[0];
            return null;
        }

        private static object NewInstance(Type type)
        {
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            if (IsUnityObject(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
                return ctor.Invoke(null);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // Writing

        private static JsonObject WriteObject(object obj, Type type, int depth)
        {
            var node = new JsonObject();
            foreach (FieldInfo f in SerializedFields(type))
            {
                // Fields holding engine objects, or lists of them, are left out here. Unity's
                // ToJson writes each such reference as an object holding its instance ID.
                if (IsUnityObject(f.FieldType) || (ElementType(f.FieldType) is Type et && IsUnityObject(et)))
                    continue;
                node[f.Name] = WriteValue(f.GetValue(obj), f.FieldType, depth + 1);
            }
            return node;
        }

        private static JsonNode WriteValue(object value, Type type, int depth)
        {
            if (type == typeof(string))
                return JsonValue.Create((string)value ?? string.Empty);
            if (type == typeof(bool))
                return JsonValue.Create((bool)value);
            if (type.IsEnum)
                return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type == typeof(float))
                return WriteFloat((float)value);
            if (type == typeof(double))
                return WriteDouble((double)value);
            if (type == typeof(char))
                return JsonValue.Create((int)(char)value);
            if (type.IsPrimitive)
                return JsonValue.Create(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
            if (type == typeof(Vector2))
            {
                var v = (Vector2)value;
                return new JsonObject { ["x"] = WriteFloat(v.x), ["y"] = WriteFloat(v.y) };
            }
            if (type == typeof(Vector2Int))
            {
                var v = (Vector2Int)value;
                return new JsonObject { ["x"] = v.x, ["y"] = v.y };
            }
            if (type == typeof(Vector3))
            {
                var v = (Vector3)value;
                return new JsonObject { ["x"] = WriteFloat(v.x), ["y"] = WriteFloat(v.y), ["z"] = WriteFloat(v.z) };
            }
            if (type == typeof(Vector4))
            {
                var v = (Vector4)value;
                return new JsonObject { ["x"] = WriteFloat(v.x), ["y"] = WriteFloat(v.y), ["z"] = WriteFloat(v.z), ["w"] = WriteFloat(v.w) };
            }
            if (type == typeof(Quaternion))
            {
                var v = (Quaternion)value;
                return new JsonObject { ["x"] = WriteFloat(v.x), ["y"] = WriteFloat(v.y), ["z"] = WriteFloat(v.z), ["w"] = WriteFloat(v.w) };
            }
            if (type == typeof(Color))
            {
                var v = (Color)value;
                return new JsonObject { ["r"] = WriteFloat(v.r), ["g"] = WriteFloat(v.g), ["b"] = WriteFloat(v.b), ["a"] = WriteFloat(v.a) };
            }
            if (type == typeof(Color32))
            {
                var v = (Color32)value;
                return new JsonObject { ["r"] = v.r, ["g"] = v.g, ["b"] = v.b, ["a"] = v.a };
            }
            if (type == typeof(Rect))
            {
                var v = (Rect)value;
                return new JsonObject { ["x"] = WriteFloat(v.x), ["y"] = WriteFloat(v.y), ["width"] = WriteFloat(v.width), ["height"] = WriteFloat(v.height) };
            }
            Type element = ElementType(type);
            if (element != null)
            {
                var array = new JsonArray();
                if (value is IList list)
                {
                    foreach (object item in list)
                        array.Add(WriteValue(item ?? DefaultFor(element, depth), element, depth));
                }
                return array;
            }
            // A serializable class: Unity writes a null one as an object of default values, up to a depth limit.
            if (value == null)
                value = DefaultFor(type, depth);
            if (value == null)
                return new JsonObject();
            return WriteObject(value, type, depth);
        }

        private static object DefaultFor(Type type, int depth)
        {
            if (type == typeof(string))
                return string.Empty;
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            if (depth >= MaxDepth || !IsCustom(type))
                return null;
            return NewInstance(type);
        }

        private static JsonNode WriteFloat(float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f))
                return JsonValue.Create(f.ToString(CultureInfo.InvariantCulture));
            return JsonValue.Create(f);
        }

        private static JsonNode WriteDouble(double d)
        {
            if (double.IsNaN(d) || double.IsInfinity(d))
                return JsonValue.Create(d.ToString(CultureInfo.InvariantCulture));
            return JsonValue.Create(d);
        }

        // Reading: keys that are missing leave the field as it is.

        private static object ReadObject(JsonObject node, object obj, Type type, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (IsUnityObject(f.FieldType) || (ElementType(f.FieldType) is Type et && IsUnityObject(et)))
                    continue;
                if (!TryGetField(node, f, out JsonNode value))
                    continue;
                f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj), depth + 1));
            }
            return obj;
        }

        private static bool TryGetField(JsonObject node, FieldInfo f, out JsonNode value)
        {
            if (node.TryGetPropertyValue(f.Name, out value))
                return true;
            foreach (Serialization.FormerlySerializedAsAttribute old in f.GetCustomAttributes<Serialization.FormerlySerializedAsAttribute>())
            {
                if (node.TryGetPropertyValue(old.oldName, out value))
                    return true;
            }
            return false;
        }

        private static object ReadValue(JsonNode node, Type type, object current, int depth)
        {
            if (type == typeof(string))
                return node == null ? null : node is JsonValue sv ? ScalarText(sv) : node.ToJsonString();
            if (type.IsEnum)
                return Enum.ToObject(type, ReadLong(node));
            if (type == typeof(bool))
            {
                if (node is JsonValue bv && bv.TryGetValue(out bool b))
                    return b;
                return ReadDouble(node) != 0;
            }
            if (type == typeof(float))
                return (float)ReadDouble(node);
            if (type == typeof(double))
                return ReadDouble(node);
            if (type == typeof(char))
                return (char)ReadLong(node);
            if (type.IsPrimitive)
                return Convert.ChangeType(type == typeof(ulong) ? (object)(ulong)ReadDouble(node) : ReadLong(node), type, CultureInfo.InvariantCulture);
            JsonObject obj = node as JsonObject;
            if (type == typeof(Vector2))
            {
                var v = current is Vector2 c ? c : default;
                return new Vector2(Float(obj, "x", v.x), Float(obj, "y", v.y));
            }
            if (type == typeof(Vector2Int))
            {
                var v = current is Vector2Int c ? c : default;
                return new Vector2Int((int)Float(obj, "x", v.x), (int)Float(obj, "y", v.y));
            }
            if (type == typeof(Vector3))
            {
                var v = current is Vector3 c ? c : default;
                return new Vector3(Float(obj, "x", v.x), Float(obj, "y", v.y), Float(obj, "z", v.z));
            }
            if (type == typeof(Vector4))
            {
                var v = current is Vector4 c ? c : default;
                return new Vector4(Float(obj, "x", v.x), Float(obj, "y", v.y), Float(obj, "z", v.z), Float(obj, "w", v.w));
            }
            if (type == typeof(Quaternion))
            {
                var v = current is Quaternion c ? c : default;
                return new Quaternion(Float(obj, "x", v.x), Float(obj, "y", v.y), Float(obj, "z", v.z), Float(obj, "w", v.w));
            }
            if (type == typeof(Color))
            {
                var v = current is Color c ? c : default;
                return new Color(Float(obj, "r", v.r), Float(obj, "g", v.g), Float(obj, "b", v.b), Float(obj, "a", v.a));
            }
            if (type == typeof(Color32))
            {
                var v = current is Color32 c ? c : default;
                return new Color32((byte)Float(obj, "r", v.r), (byte)Float(obj, "g", v.g), (byte)Float(obj, "b", v.b), (byte)Float(obj, "a", v.a));
            }
            if (type == typeof(Rect))
            {
                var v = current is Rect c ? c : default;
                return new Rect(Float(obj, "x", v.x), Float(obj, "y", v.y), Float(obj, "width", v.width), Float(obj, "height", v.height));
            }
            Type element = ElementType(type);
            if (element != null)
            {
                var items = new List<object>();
                if (node is JsonArray array)
                {
                    foreach (JsonNode item in array)
                        items.Add(ReadValue(item, element, null, depth));
                }
                if (type.IsArray)
                {
                    Array result = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        result.SetValue(items[i], i);
                    return result;
                }
                var listValue = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                    listValue.Add(item);
                return listValue;
            }
            if (obj == null)
                return current ?? DefaultFor(type, depth);
            object target = current ?? NewInstance(type);
            if (depth >= MaxDepth)
                return target;
            return ReadObject(obj, target, type, depth);
        }

        private static string ScalarText(JsonValue value)
        {
            if (value.TryGetValue(out string s))
                return s;
            return value.ToJsonString();
        }

        private static double ReadDouble(JsonNode node)
        {
            if (node is JsonValue value)
            {
                if (value.TryGetValue(out double d))
                    return d;
                if (value.TryGetValue(out bool b))
                    return b ? 1 : 0;
                if (value.TryGetValue(out string s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d;
            }
            return 0;
        }

        private static long ReadLong(JsonNode node)
        {
            if (node is JsonValue value && value.TryGetValue(out long l))
                return l;
            return (long)ReadDouble(node);
        }

        private static float Float(JsonObject obj, string key, float fallback)
        {
            if (obj != null && obj.TryGetPropertyValue(key, out JsonNode n))
                return (float)ReadDouble(n);
            return fallback;
        }
    }
}
