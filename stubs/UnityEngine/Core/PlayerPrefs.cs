// Stand-in for Unity's UnityEngine.PlayerPrefs (engine code, not available here): a key store kept in StandIn.DataFolder/prefs.txt,
// one key a line: key<TAB>type<TAB>value (type int, float or string; \t \n \r \\ escaped), readable and editable by a person.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every key in memory in ordinal order, with its type and its value as invariant-culture
    /// text; a Get succeeds only when the stored type matches and the text parses, and otherwise
    /// returns the default. Each change sets dirty, and Flush rewrites the whole file only when
    /// dirty and a folder is set, so with no folder the keys live in memory only, unlike Unity,
    /// which keeps them on the device. UseFolder flushes to the old folder before loading the new
    /// one, skipping blank lines, lines starting with #, lines with under three fields and lines
    /// with an unknown type.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Entry
        {
            internal string type;
            internal string value;
        }

        const string FileName = "prefs.txt";
        static readonly SortedDictionary<string, Entry> store = new SortedDictionary<string, Entry>(StringComparer.Ordinal);
        static string folder;
        static bool dirty;

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value ?? "");
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            Entry e;
            int v;
            if (store.TryGetValue(key, out e) && e.type == "int" && int.TryParse(e.value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
            {
                return v;
            }
            return defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            Entry e;
            float v;
            if (store.TryGetValue(key, out e) && e.type == "float" && float.TryParse(e.value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            {
                return v;
            }
            return defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            Entry e;
            if (store.TryGetValue(key, out e) && e.type == "string")
            {
                return e.value;
            }
            return defaultValue;
        }

        public static bool HasKey(string key)
        {
            return store.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (store.Remove(key))
            {
                dirty = true;
            }
        }

        public static void DeleteAll()
        {
            store.Clear();
            dirty = true;
        }

        public static void Save()
        {
            dirty = true;
            Flush();
        }

        static void Set(string key, string type, string value)
        {
            store[key] = new Entry { type = type, value = value };
            dirty = true;
        }

        // ---- host side ----

        internal static void UseFolder(string dataFolder)
        {
            Flush();
            store.Clear();
            dirty = false;
            folder = dataFolder;
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }
            string path = Path.Combine(folder, FileName);
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] parts = line.Split('\t');
                if (parts.Length < 3)
                {
                    continue;
                }
                string type = parts[1].Trim();
                if (type != "int" && type != "float" && type != "string")
                {
                    continue;
                }
                string value = Unescape(string.Join("\t", parts, 2, parts.Length - 2));
                if (type != "string")
                {
                    value = value.Trim();
                }
                store[Unescape(parts[0])] = new Entry { type = type, value = value };
            }
        }

        internal static void Flush()
        {
            if (!dirty || string.IsNullOrEmpty(folder))
            {
                return;
            }
            Directory.CreateDirectory(folder);
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, Entry> pair in store)
            {
                sb.Append(Escape(pair.Key)).Append('\t').Append(pair.Value.type).Append('\t').Append(Escape(pair.Value.value)).Append('\n');
            }
            File.WriteAllText(Path.Combine(folder, FileName), sb.ToString(), new UTF8Encoding(false));
            dirty = false;
        }

        internal static void Clear()
        {
            store.Clear();
            dirty = false;
            folder = null;
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0)
            {
                return s;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
