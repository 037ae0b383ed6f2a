// Stand-in for UnityEngine.Resources: prefabs are built from the component type the path names (see
// Placeholders), data assets are read from JSON files beside the program (Resources/<path>.json), text
// assets from any file there, art and sound are blank placeholders named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Load normalizes slashes and trims the path, then returns a cached, still-living result for
    /// the same path and type. Otherwise LoadUncached chooses a prefab, a text asset, JSON data or
    /// a blank asset from the requested type and the file found. Only non-null results are cached.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue((path, type), out Object cached) && cached != null)
                    return cached;
            }
            Object result = LoadUncached(path, type);
            if (result != null)
                lock (s_Cache)
                    s_Cache[(path, type)] = result;
            return result;
        }

        internal static void ClearCache()
        {
            lock (s_Cache)
                s_Cache.Clear();
        }

        static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        // The file Resources/<path>.<any extension>: .json first, then .txt, .bytes, others.
        internal static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (dir == null || !Directory.Exists(dir))
                return null;
            string best = null;
            int bestRank = int.MaxValue;
            foreach (string file in Directory.GetFiles(dir))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (ext == ".meta")
                    continue;
                string stem = Path.GetFileNameWithoutExtension(file);
                int rank;
                if (stem == name)
                    rank = 0;
                else if (string.Equals(stem, name, StringComparison.OrdinalIgnoreCase))
                    rank = 10;
                else
                    continue;
                rank += ext == ".json" ? 0 : ext == ".txt" ? 1 : ext == ".bytes" ? 2 : 3;
                if (rank < bestRank)
                {
                    best = file;
                    bestRank = rank;
                }
            }
            return best;
        }

        static Object LoadUncached(string path, Type type)
        {
            string last = LastPart(path);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                return LoadPrefab(last, type);
            string file = FindFile(path);
            if (type == typeof(TextAsset))
                return file == null ? null : LoadTextAsset(file, last);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return file == null ? null : LoadData(type, file, last);
            if (type == typeof(Object))
            {
                Type named = Placeholders.FindTypeByName(last, typeof(Component));
                if (named != null)
                    return LoadPrefab(last, typeof(GameObject));
                Type data = Placeholders.FindTypeByName(last, typeof(ScriptableObject));
                if (data != null && file != null && file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                    return LoadData(data, file, last);
                return file == null ? null : LoadTextAsset(file, last);
            }
            if (file != null && file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                return LoadData(type, file, last);
            // An animator controller is data (its states); art and sound are blank placeholders.
            if (typeof(RuntimeAnimatorController).IsAssignableFrom(type))
                return null;
            // Unity's Load gives null when nothing exists at the path. This stub instead returns a
            // blank asset for any other type, even when no file is found.
            return BlankAsset(type, last);
        }

        static Object LoadPrefab(string last, Type type)
        {
            Type rootType = Placeholders.FindTypeByName(last, typeof(Component));
            if (rootType != null && type != typeof(GameObject) && !type.IsAssignableFrom(rootType))
                rootType = null;
            if (rootType == null && type != typeof(GameObject))
            {
                // A base type (Transitions/Blind as a TransitionBase): the type itself, or a subclass the path names.
                Type concrete = Placeholders.Concrete(type, last);
                if (concrete != null && (concrete == type || concrete.Name.IndexOf(last, StringComparison.OrdinalIgnoreCase) >= 0))
                    rootType = concrete;
                else
                    return null;
            }
            if (rootType != null && (rootType.IsAbstract || typeof(Transform).IsAssignableFrom(rootType)))
                rootType = null;
            GameObject go = Placeholders.BuildPrefab(last, rootType);
            Component c = null;
            foreach (Component existing in go.m_Components)
                if (rootType != null && rootType.IsInstanceOfType(existing))
                {
                    c = existing;
                    break;
                }
            // The path names a kind of the root (Transitions/Blind): its enum fields of that kind say so.
            if (c != null && rootType.Name != last)
                foreach (System.Reflection.FieldInfo f in SerializedState.SerializedFields(rootType))
                    if (f.FieldType.IsEnum && Enum.IsDefined(f.FieldType, last))
                        f.SetValue(c, Enum.Parse(f.FieldType, last));
            if (type == typeof(GameObject))
                return go;
            if (c == null)
                Object.DestroyImmediate(go);
            return c;
        }

        static Object LoadData(Type type, string file, string last)
        {
            Type concrete = Placeholders.Concrete(type, last);
            if (concrete == null)
                return null;
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                Debug.LogError("Resources: " + file + " is not valid JSON: " + e.Message);
                return null;
            }
            using (doc)
            {
                Object asset = typeof(ScriptableObject).IsAssignableFrom(concrete)
                    ? ScriptableObject.CreateBare(concrete)
                    : (Object)SerializedState.New(concrete);
                if (asset == null)
                    return null;
                asset.m_Name = last;
                SerializedState.FillFromJson(asset, doc.RootElement);
                if (asset is ScriptableObject so)
                    ScriptableObject.Awaken(so);
                return asset;
            }
        }

        static Object LoadTextAsset(string file, string last)
        {
            var asset = new TextAsset(File.ReadAllBytes(file));
            asset.m_Name = last;
            return asset;
        }

        // A blank asset of the type (a concrete one for an abstract type), named name.
        internal static Object BlankAsset(Type type, string name)
        {
            Type concrete = Placeholders.Concrete(type);
            if (concrete == null || typeof(Component).IsAssignableFrom(concrete) || concrete == typeof(GameObject))
                return null;
            Object asset = typeof(ScriptableObject).IsAssignableFrom(concrete)
                ? ScriptableObject.CreateBare(concrete)
                : (Object)SerializedState.New(concrete);
            if (asset == null)
                return null;
            asset.m_Name = name;
            return asset;
        }
    }
}
