/*
 * Saves and loads progress objects as files under Application.persistentDataPath. The stored
 * types are [Serializable] classes whose state sits in fields of every kind: private ones,
 * auto-property backing fields, dictionaries, lists and multi-dimensional arrays, and some have no
 * parameterless constructor. So, as a binary formatter does, every instance field is written and
 * read back, and objects are rebuilt without running a constructor. The file holds the fields as
 * JSON. A missing or unreadable file loads as the default value; saving null stores null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using UnityEngine;

public static class CacheUtil
{
    /// <summary>
    /// DeclaredOnly returns only the fields a type declares itself, including its private ones. The
    /// loops in WriteValue and ReadValue therefore walk up BaseType to collect inherited fields,
    /// and each level's private fields are reached once.
    /// </summary>
    private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// A missing file gives default(T) without a warning. Any exception while parsing or rebuilding
    /// is logged and also gives default(T), so a caller cannot tell an unreadable file from an
    /// absent one.
    /// </summary>
    public static T Load<T>(string file)
    {
        string path = GetPath(file);
        if (!File.Exists(path))
        {
            return default(T);
        }
        try
        {
            JsonNode node = JsonNode.Parse(File.ReadAllText(path));
            return (T)ReadValue(node, typeof(T));
        }
        catch (Exception e)
        {
            Debug.LogWarning("CacheUtil: cannot load " + file + ": " + e.Message);
            return default(T);
        }
    }

    /// <summary>
    /// Passing typeof(T) as the declared type means the root value gets a $type wrapper only when
    /// its runtime type differs from T. Exceptions from creating the folder or writing the file are
    /// not caught here, unlike in Load.
    /// </summary>
    public static void Save<T>(T obj, string file)
    {
        string path = GetPath(file);
        // The file name may contain subfolders, so they are created first.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        JsonNode node = WriteValue(obj, typeof(T));
        // WriteValue returns a C# null for a null object, which has no ToJsonString, so the
        // literal null is written; Load parses it back to null.
        File.WriteAllText(path, node == null ? "null" : node.ToJsonString());
    }

    private static string GetPath(string file)
    {
        return Path.Combine(Application.persistentDataPath, file);
    }

    /// <summary>
    /// The declared type passed into each recursive call is the field's, item's or key's static
    /// type. ReadValue is given that same type, so it can pick the matching branch.
    /// </summary>
    private static JsonNode WriteValue(object value, Type declaredType)
    {
        if (value == null)
        {
            return null;
        }
        Type type = value.GetType();
        if (type == typeof(string))
        {
            return JsonValue.Create((string)value);
        }
        if (type == typeof(char))
        {
            return JsonValue.Create(((char)value).ToString());
        }
        if (type == typeof(bool))
        {
            return JsonValue.Create((bool)value);
        }
        if (type.IsEnum)
        {
            return JsonValue.Create(Convert.ToInt64(value));
        }
        // These are checked before IsPrimitive because float and double are primitive, and
        // Convert.ToInt64 would round them to whole numbers.
        if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
        {
            return JsonValue.Create(Convert.ToDouble(value));
        }
        if (type.IsPrimitive)
        {
            return JsonValue.Create(Convert.ToInt64(value));
        }
        // ToBinary packs the ticks and the Kind into one long, and ReadValue turns it back with
        // DateTime.FromBinary.
        if (type == typeof(DateTime))
        {
            return JsonValue.Create(((DateTime)value).ToBinary());
        }

        JsonNode result;
        if (type.IsArray)
        {
            result = WriteArray((Array)value, type.GetElementType());
        }
        else if (value is IDictionary)
        {
            // Dictionaries are tested before lists. Only generic lists take the list branch;
            // anything else falls to the field-by-field branch below.
            result = WriteDictionary((IDictionary)value, type);
        }
        else if (value is IList && type.IsGenericType)
        {
            JsonArray items = new JsonArray();
            Type itemType = type.GetGenericArguments()[0];
            foreach (object item in (IList)value)
            {
                items.Add(WriteValue(item, itemType));
            }
            result = items;
        }
        else
        {
            JsonObject fields = new JsonObject();
            // The walk goes from the runtime type up to, but not including, object. The
            // ContainsKey check keeps the most derived field when a base class declares a field
            // with the same name.
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(FieldFlags))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || fields.ContainsKey(field.Name))
                    {
                        continue;
                    }
                    fields[field.Name] = WriteValue(field.GetValue(value), field.FieldType);
                }
            }
            result = fields;
        }

        // A value whose type differs from the declared one keeps its type, so it is rebuilt as
        // the same type.
        if (type != declaredType)
        {
            JsonObject typed = new JsonObject();
            // Type.GetType in ReadValue uses this name to find the type again. For example, a
            // List<Base> holding a Derived item stores that item as {"$type": "<Derived's
            // assembly-qualified name>", "$value": {its fields}}.
            typed["$type"] = type.AssemblyQualifiedName;
            typed["$value"] = result;
            return typed;
        }
        return result;
    }

    /// <summary>
    /// A one-dimensional array is a plain JSON array. Higher ranks store their lengths next to the
    /// flattened items: an int[2,3] becomes {"lengths":[2,3],"items":[six values]}. A jagged
    /// int[][] is rank 1 with int[] items, so it goes through the plain path recursively.
    /// </summary>
    private static JsonNode WriteArray(Array array, Type itemType)
    {
        JsonArray items = new JsonArray();
        // Enumerating a multi-dimensional Array visits elements with the last index changing
        // fastest. ReadArray relies on this order.
        foreach (object item in array)
        {
            items.Add(WriteValue(item, itemType));
        }
        if (array.Rank == 1)
        {
            return items;
        }
        JsonArray lengths = new JsonArray();
        for (int i = 0; i < array.Rank; i++)
        {
            lengths.Add(array.GetLength(i));
        }
        JsonObject result = new JsonObject();
        result["lengths"] = lengths;
        result["items"] = items;
        return result;
    }

    /// <summary>
    /// Entries are stored as [key, value] pairs, not as a JSON object, so keys of any type
    /// (numbers, enums, objects) are written with WriteValue like any other value.
    /// </summary>
    private static JsonNode WriteDictionary(IDictionary dictionary, Type type)
    {
        Type[] args = type.GetGenericArguments();
        JsonArray entries = new JsonArray();
        foreach (DictionaryEntry entry in dictionary)
        {
            JsonArray pair = new JsonArray();
            pair.Add(WriteValue(entry.Key, args[0]));
            pair.Add(WriteValue(entry.Value, args[1]));
            entries.Add(pair);
        }
        return entries;
    }

    private static object ReadValue(JsonNode node, Type type)
    {
        if (node == null)
        {
            return null;
        }
        JsonObject typed = node as JsonObject;
        if (typed != null && typed.ContainsKey("$type"))
        {
            // Passing true makes an unknown type name throw. Load catches that, so the whole file
            // loads as default(T).
            type = Type.GetType((string)typed["$type"], true);
            node = typed["$value"];
        }
        if (type == typeof(string))
        {
            return (string)node;
        }
        if (type == typeof(char))
        {
            string text = (string)node;
            // A stored empty string reads back as the char '\0'.
            return string.IsNullOrEmpty(text) ? '\0' : text[0];
        }
        if (type == typeof(bool))
        {
            return (bool)node;
        }
        if (type.IsEnum)
        {
            return Enum.ToObject(type, (long)node);
        }
        if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
        {
            return Convert.ChangeType((double)node, type);
        }
        if (type.IsPrimitive)
        {
            return Convert.ChangeType((long)node, type);
        }
        if (type == typeof(DateTime))
        {
            return DateTime.FromBinary((long)node);
        }
        if (type.IsArray)
        {
            return ReadArray(node, type.GetElementType());
        }
        if (typeof(IDictionary).IsAssignableFrom(type))
        {
            Type[] args = type.GetGenericArguments();
            // Dictionaries and lists are built with Activator.CreateInstance, which needs a
            // parameterless constructor; plain objects below need none. Assigning through the
            // indexer means a repeated key keeps the last value instead of throwing.
            IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
            foreach (JsonNode entry in node.AsArray())
            {
                JsonArray pair = entry.AsArray();
                dictionary[ReadValue(pair[0], args[0])] = ReadValue(pair[1], args[1]);
            }
            return dictionary;
        }
        if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
        {
            Type itemType = type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(type);
            foreach (JsonNode item in node.AsArray())
            {
                list.Add(ReadValue(item, itemType));
            }
            return list;
        }

        // No constructor or field initializer runs here, so every field starts zeroed or null.
        // Fields that are missing from the JSON or marked NonSerialized keep that zero value, not
        // the value their initializer would give.
        object obj = RuntimeHelpers.GetUninitializedObject(type);
        JsonObject fields = node.AsObject();
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(FieldFlags))
            {
                JsonNode fieldNode;
                if (field.IsDefined(typeof(NonSerializedAttribute), false) || !fields.TryGetPropertyValue(field.Name, out fieldNode))
                {
                    continue;
                }
                field.SetValue(obj, ReadValue(fieldNode, field.FieldType));
            }
        }
        return obj;
    }

    /// <summary>
    /// The node's shape tells the rank: a JSON array is rank 1, and an object carries "lengths" and
    /// "items" for higher ranks.
    /// </summary>
    private static Array ReadArray(JsonNode node, Type itemType)
    {
        JsonArray items;
        int[] lengths;
        if (node is JsonArray)
        {
            items = node.AsArray();
            lengths = new int[] { items.Count };
        }
        else
        {
            items = node["items"].AsArray();
            JsonArray lengthNodes = node["lengths"].AsArray();
            lengths = new int[lengthNodes.Count];
            for (int i = 0; i < lengths.Length; i++)
            {
                lengths[i] = (int)lengthNodes[i];
            }
        }

        Array array = Array.CreateInstance(itemType, lengths);
        int[] index = new int[lengths.Length];
        foreach (JsonNode item in items)
        {
            array.SetValue(ReadValue(item, itemType), index);
            // Elements are stored in row-major order, the order an array enumerates in.
            for (int d = index.Length - 1; d >= 0; d--)
            {
                // The index advances like an odometer: the last dimension counts up first and
                // carries into the one before it. For lengths [2,3] the indexes run [0,0], [0,1],
                // [0,2], [1,0], [1,1], [1,2], and after the sixth item every position wraps back
                // to zero.
                if (++index[d] < lengths[d])
                {
                    break;
                }
                index[d] = 0;
            }
        }
        return array;
    }
}
