// Stand-in for Unity's UnityEngine.SceneManagement (engine code, not available here): scenes built by host-registered builders.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // One loaded scene (or the special DontDestroyOnLoad scene).
    internal sealed class SceneData
    {
        static int nextHandle;

        internal readonly int handle;
        internal readonly string name;
        internal readonly int buildIndex;
        internal bool isLoaded = true;

        internal SceneData(string name, int buildIndex)
        {
            nextHandle++;
            handle = nextHandle;
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name
        {
            get { return data == null ? null : data.name; }
        }

        public int buildIndex
        {
            get { return data == null ? -1 : data.buildIndex; }
        }

        public bool isLoaded
        {
            get { return data != null && data.isLoaded; }
        }

        public bool IsValid()
        {
            return data != null;
        }

        public int handle
        {
            get { return data == null ? 0 : data.handle; }
        }

        public GameObject[] GetRootGameObjects()
        {
            // This returns the matching root objects even for a scene that is invalid or no longer
            // loaded, where Unity throws an ArgumentException.
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject g in StandInWorld.LiveGameObjects())
            {
                if (g.transformRef.parentRef == null && g.sceneData == data)
                {
                    list.Add(g);
                }
            }
            return list.ToArray();
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).data == data;
        }

        public override int GetHashCode()
        {
            return data == null ? 0 : data.handle;
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.data == b.data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.data != b.data;
        }
    }

    public static class SceneManager
    {
        sealed class Registered
        {
            internal string name;
            internal Action build;
        }

        sealed class PendingLoad
        {
            internal int index;
            internal AsyncOperation operation;
        }

        static readonly List<Registered> registry = new List<Registered>();
        static readonly List<PendingLoad> pending = new List<PendingLoad>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static SceneData active;
        static SceneData dontDestroyScene;
        internal static bool everLoaded;

        public static int sceneCount
        {
            get { return loaded.Count; }
        }

        public static int sceneCountInBuildSettings
        {
            get { return registry.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveData);
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(loaded[index]);
        }

        public static void LoadScene(string sceneName)
        {
            Queue(IndexOf(sceneName), null);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            CheckIndex(sceneBuildIndex);
            Queue(sceneBuildIndex, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Queue(IndexOf(sceneName), op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            CheckIndex(sceneBuildIndex);
            AsyncOperation op = new AsyncOperation();
            Queue(sceneBuildIndex, op);
            return op;
        }

        // ---- engine side ----

        internal static SceneData ActiveData
        {
            get
            {
                if (active == null)
                {
                    active = new SceneData("Untitled", -1);
                    loaded.Add(active);
                }
                return active;
            }
        }

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (dontDestroyScene == null)
                {
                    dontDestroyScene = new SceneData("DontDestroyOnLoad", -1);
                }
                return dontDestroyScene;
            }
        }

        internal static IEnumerable<string> LoadedNames()
        {
            List<string> names = new List<string>();
            foreach (SceneData s in loaded)
            {
                names.Add(s.name);
            }
            return names;
        }

        internal static void Register(string name, Action build)
        {
            foreach (Registered r in registry)
            {
                if (r.name == name)
                {
                    r.build = build;
                    return;
                }
            }
            registry.Add(new Registered { name = name, build = build });
        }

        internal static bool HasPending
        {
            get { return pending.Count > 0; }
        }

        internal static bool HasRegistered
        {
            get { return registry.Count > 0; }
        }

        static int IndexOf(string sceneName)
        {
            for (int i = 0; i < registry.Count; i++)
            {
                if (registry[i].name == sceneName)
                {
                    return i;
                }
            }
            throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
        }

        static void CheckIndex(int index)
        {
            if (index < 0 || index >= registry.Count)
            {
                throw new ArgumentException("Cannot load scene: Invalid scene build index " + index + ".");
            }
        }

        static void Queue(int index, AsyncOperation op)
        {
            if (op != null)
            {
                // Progress is set to 0.9 as soon as the load is queued. In Unity it rises
                // gradually while the scene loads, and it stays at 0.9 only while
                // allowSceneActivation is false.
                op.progressField = 0.9f;
            }
            pending.Add(new PendingLoad { index = index, operation = op });
        }

        internal static void QueueBoot()
        {
            Queue(0, null);
        }

        // Called at the start of a frame: performs the loads asked for during the last frame.
        internal static void ProcessPending()
        {
            if (pending.Count == 0)
            {
                return;
            }
            List<PendingLoad> now = new List<PendingLoad>();
            foreach (PendingLoad p in pending.ToArray())
            {
                if (p.operation == null || p.operation.allowSceneActivation)
                {
                    now.Add(p);
                    pending.Remove(p);
                }
            }
            foreach (PendingLoad p in now)
            {
                LoadNow(p.index);
                if (p.operation != null)
                {
                    p.operation.Finish();
                }
            }
        }

        static void LoadNow(int index)
        {
            Registered r = registry[index];
            // Every load here replaces all loaded scenes, as LoadSceneMode.Single would. This stub
            // has no overload taking a LoadSceneMode, so additive loading cannot be requested.
            StandInWorld.UnloadAllScenes();
            foreach (SceneData s in loaded)
            {
                s.isLoaded = false;
            }
            loaded.Clear();
            SceneData scene = new SceneData(r.name, index);
            loaded.Add(scene);
            active = scene;
            everLoaded = true;
            Time.levelLoadTime = Time.timeField;
            StandInWorld.BuildScene(r.build);
        }

        internal static void ResetState()
        {
            registry.Clear();
            pending.Clear();
            foreach (SceneData s in loaded)
            {
                s.isLoaded = false;
            }
            loaded.Clear();
            active = null;
            dontDestroyScene = null;
            everLoaded = false;
        }
    }
}
