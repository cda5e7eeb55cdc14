// Stand-in for Unity's UnityEngine.Resources (engine code, not available here): files under StandIn.ResourcesFolder, host-built prefabs, placeholder art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".tsv", ".json", ".xml", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, List<string>> assetNames = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            Type type = systemTypeInstance ?? typeof(Object);

            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // A registered prefab path runs its builder again on every Load, so each call
                // gives a new GameObject, unlike Unity, where repeated loads return the same
                // asset.
                GameObject prefab = BuildPrefab(path);
                if (prefab != null)
                {
                    if (typeof(Component).IsAssignableFrom(type))
                    {
                        return prefab.GetComponent(type);
                    }
                    return prefab;
                }
                if (type != typeof(Object))
                {
                    return null;
                }
            }

            string key = type.FullName + ":" + path;
            Object cached;
            if (loaded.TryGetValue(key, out cached) && !cached.isDestroyed)
            {
                return cached;
            }
            Object asset = null;
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                string file = FindFile(path, textExtensions);
                if (file != null)
                {
                    asset = new TextAsset(LastPart(path), File.ReadAllBytes(file));
                }
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // ScriptableObject assets are read from a .json file through JsonUtility here,
                // while Unity loads them from serialized asset files.
                string file = FindFile(path, new string[] { ".json" });
                if (file != null)
                {
                    asset = LoadScriptable(type, File.ReadAllText(file), LastPart(path));
                }
            }
            else
            {
                // Any other type yields a placeholder whether or not a file exists, unlike Unity,
                // which returns null when no asset is found at the path.
                asset = SerializedFiller.Placeholder(type, LastPart(path));
            }
            if (asset != null)
            {
                loaded[key] = asset;
            }
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T)))
            {
                T t = o as T;
                if (t != null)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            Type type = systemTypeInstance ?? typeof(Object);
            SortedSet<string> names = new SortedSet<string>(StringComparer.Ordinal);
            string prefix = path.Length == 0 ? "" : path + "/";

            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                foreach (string p in prefabs.Keys)
                {
                    if (p.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        names.Add(p);
                    }
                }
            }
            List<string> registered;
            if (assetNames.TryGetValue(path, out registered))
            {
                foreach (string n in registered)
                {
                    names.Add(prefix + n);
                }
            }
            string dir = FindDirectory(path);
            if (dir != null)
            {
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    if (file.EndsWith(".meta") || file.EndsWith(".cs"))
                    {
                        continue;
                    }
                    string rel = Path.GetRelativePath(dir, file).Replace('\\', '/');
                    string withoutExt = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    names.Add(prefix + withoutExt);
                }
            }
            List<Object> result = new List<Object>();
            foreach (string n in names)
            {
                Object o = Load(n, type);
                if (o != null)
                {
                    result.Add(o);
                }
            }
            return result.ToArray();
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            // Built-in resources are looked up as ordinary paths under a builtin folder here,
            // unlike Unity, which takes them from the engine's own built-in resource set.
            return Load("builtin/" + path, type);
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            return GetBuiltinResource(typeof(T), path) as T;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            // The operation finishes at once and frees nothing, unlike Unity, which unloads assets
            // that are no longer referenced over later frames.
            op.Finish();
            return op;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload == null)
            {
                return;
            }
            // Only the cached entry is forgotten, so the next Load makes a fresh object; Unity
            // frees the asset's memory instead and refuses GameObjects and components.
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(loaded))
            {
                if (ReferenceEquals(pair.Value, assetToUnload))
                {
                    loaded.Remove(pair.Key);
                }
            }
        }

        // ---- host side ----

        internal static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabs[Normalize(path)] = build;
        }

        internal static void RegisterAssets(string folder, string[] names)
        {
            folder = Normalize(folder);
            List<string> list;
            if (!assetNames.TryGetValue(folder, out list))
            {
                list = new List<string>();
                assetNames[folder] = list;
            }
            list.AddRange(names);
        }

        internal static void ClearLoaded()
        {
            loaded.Clear();
            prefabs.Clear();
            assetNames.Clear();
        }

        static GameObject BuildPrefab(string path)
        {
            Func<GameObject> build;
            if (!prefabs.TryGetValue(path, out build))
            {
                return null;
            }
            StandInWorld.BeginAsset();
            try
            {
                GameObject root = build();
                if (root == null)
                {
                    return null;
                }
                SerializedFiller.FillPrefab(root);
                return root;
            }
            finally
            {
                StandInWorld.EndAsset();
            }
        }

        internal static ScriptableObject LoadScriptable(Type type, string json, string name)
        {
            ScriptableObject so = ScriptableObject.CreateRaw(type);
            JsonUtility.FromJsonOverwrite(json, so);
            SerializedFiller.FillAssets(so);
            so.name = name;
            ScriptableObject.Awaken(so);
            return so;
        }

        static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        static string LastPart(string path)
        {
            int i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }

        // Unity's Resources paths ignore case; so does this lookup.
        static string FindFile(string path, string[] extensions)
        {
            string root = StandIn.ResourcesFolder;
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
            {
                return null;
            }
            string dirPart = path.Contains("/") ? path.Substring(0, path.LastIndexOf('/')) : "";
            string dir = dirPart.Length == 0 ? root : FindDirectory(dirPart);
            if (dir == null)
            {
                return null;
            }
            string fileName = LastPart(path);
            foreach (string ext in extensions)
            {
                string exact = Path.Combine(dir, fileName + ext);
                if (File.Exists(exact))
                {
                    return exact;
                }
            }
            foreach (string file in Directory.GetFiles(dir))
            {
                string n = Path.GetFileName(file);
                foreach (string ext in extensions)
                {
                    if (string.Equals(n, fileName + ext, StringComparison.OrdinalIgnoreCase))
                    {
                        return file;
                    }
                }
            }
            return null;
        }

        static string FindDirectory(string path)
        {
            string dir = StandIn.ResourcesFolder;
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return null;
            }
            if (path.Length == 0)
            {
                return dir;
            }
            foreach (string part in path.Split('/'))
            {
                string next = null;
                foreach (string d in Directory.GetDirectories(dir))
                {
                    if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase))
                    {
                        next = d;
                        if (Path.GetFileName(d) == part)
                        {
                            break;
                        }
                    }
                }
                if (next == null)
                {
                    return null;
                }
                dir = next;
            }
            return dir;
        }
    }
}
