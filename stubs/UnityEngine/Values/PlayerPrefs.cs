// Stand-in for UnityEngine.PlayerPrefs: typed key/value prefs kept in <persistentDataPath>/PlayerPrefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.json";

        private enum Kind { Int, Float, String }

        private struct Entry
        {
            public Kind kind;
            public int i;
            public float f;
            public string s;
        }

        private static readonly object s_Lock = new object();
        private static Dictionary<string, Entry> s_Entries;
        private static string s_LoadedFrom;

        public static void SetInt(string key, int value) => Set(key, new Entry { kind = Kind.Int, i = value });
        public static void SetFloat(string key, float value) => Set(key, new Entry { kind = Kind.Float, f = value });
        public static void SetString(string key, string value) => Set(key, new Entry { kind = Kind.String, s = value ?? string.Empty });

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock)
                return Entries.TryGetValue(key, out Entry e) && e.kind == Kind.Int ? e.i : defaultValue;
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock)
                return Entries.TryGetValue(key, out Entry e) && e.kind == Kind.Float ? e.f : defaultValue;
        }

        public static string GetString(string key) => GetString(key, string.Empty);

        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock)
                return Entries.TryGetValue(key, out Entry e) && e.kind == Kind.String ? e.s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
                return Entries.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                if (Entries.Remove(key))
                    Write();
            }
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                Entries.Clear();
                Write();
            }
        }

        /// <summary>
        /// Every change is already on disk by the time this runs, so this only writes the same
        /// contents again.
        /// </summary>
        public static void Save()
        {
            lock (s_Lock)
            {
                _ = Entries;
                Write();
            }
        }

        // Stand-in only: forget what is in memory and read the file under the current persistentDataPath.
        public static void Reload()
        {
            lock (s_Lock)
            {
                s_Entries = null;
                s_LoadedFrom = null;
                _ = Entries;
            }
        }

        /// <summary>
        /// Each change is written to disk straight away, here and in DeleteKey and DeleteAll,
        /// unlike Unity, which keeps changes in memory until Save or application quit.
        /// </summary>
        private static void Set(string key, Entry entry)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            lock (s_Lock)
            {
                Entries[key] = entry;
                Write();
            }
        }

        /// <summary>
        /// In this stub the prefs file sits under persistentDataPath, whereas Unity keeps prefs in
        /// platform stores such as the Windows registry or a macOS plist file.
        /// </summary>
        private static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        // The prefs of the current data folder; read again when that folder changes.
        private static Dictionary<string, Entry> Entries
        {
            get
            {
                string path = FilePath;
                if (s_Entries == null || s_LoadedFrom != path)
                {
                    s_Entries = Read(path);
                    s_LoadedFrom = path;
                }
                return s_Entries;
            }
        }

        private static Dictionary<string, Entry> Read(string path)
        {
            var entries = new Dictionary<string, Entry>();
            if (!File.Exists(path))
                return entries;
            JsonNode root;
            try
            {
                root = JsonNode.Parse(File.ReadAllText(path));
            }
            catch (JsonException e)
            {
                Console.Error.WriteLine("Warning: PlayerPrefs file " + path + " is unreadable: " + e.Message);
                return entries;
            }
            if (!(root is JsonObject obj))
                return entries;
            foreach (var pair in obj)
            {
                if (!(pair.Value is JsonObject item))
                    continue;
                string type = (string)item["type"];
                JsonNode value = item["value"];
                if (value == null)
                    continue;
                switch (type)
                {
                    case "int":
                        entries[pair.Key] = new Entry { kind = Kind.Int, i = (int)value };
                        break;
                    case "float":
                        entries[pair.Key] = new Entry { kind = Kind.Float, f = (float)value };
                        break;
                    case "string":
                        entries[pair.Key] = new Entry { kind = Kind.String, s = (string)value };
                        break;
                }
            }
            return entries;
        }

        private static void Write()
        {
            var root = new JsonObject();
            foreach (var pair in s_Entries)
            {
                var item = new JsonObject();
                switch (pair.Value.kind)
                {
                    case Kind.Int:
                        item["type"] = "int";
                        item["value"] = pair.Value.i;
                        break;
                    case Kind.Float:
                        item["type"] = "float";
                        item["value"] = pair.Value.f;
                        break;
                    default:
                        item["type"] = "string";
                        item["value"] = pair.Value.s;
                        break;
                }
                root[pair.Key] = item;
            }
            string path = s_LoadedFrom ?? FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + ".tmp";
            File.WriteAllText(temp, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            File.Move(temp, path, true);
        }
    }
}
