// Host side of the Unity engine stand-in (not part of Unity; nothing in src/ calls it): scenes, prefabs, data folder, frames, input, log.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        static string dataFolder;
        static bool inFrame;

        // Where Debug.Log lines go (default: standard error).
        public static Action<string> Log = line => Console.Error.WriteLine(line);

        // Every Debug.LogError / LogException line since the last Reset (also the exceptions the engine caught in messages).
        public static readonly List<string> Errors = new List<string>();

        // Folder of the Resources files (TextAssets, ScriptableObject JSON).
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Folder of PlayerPrefs (prefs.txt) and Application.persistentDataPath; setting it loads the prefs kept there.
        public static string DataFolder
        {
            get { return dataFolder; }
            set
            {
                dataFolder = value;
                if (!string.IsNullOrEmpty(value))
                {
                    Directory.CreateDirectory(value);
                }
                PlayerPrefs.UseFolder(value);
            }
        }

        // Length of one frame in real seconds (default 1/30).
        public static float FrameTime
        {
            get { return Time.frameLength; }
            set { Time.frameLength = value; }
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        public static void RegisterPrefab(string resourcesPath, Func<GameObject> build)
        {
            Resources.RegisterPrefab(resourcesPath, build);
        }

        // Names of art assets (sprites ...) that Resources.LoadAll finds in a folder, as placeholders.
        public static void RegisterAssets(string resourcesFolder, params string[] names)
        {
            Resources.RegisterAssets(resourcesFolder, names);
        }

        public static IList<string> LoadedScenes
        {
            get { return new List<string>(SceneManager.LoadedNames()); }
        }

        public static string ActiveSceneName
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        // Fresh world for a test: all objects dropped (no messages), clock at zero, prefs empty and DataFolder unset, no scene
        // loaded and none registered (nor prefabs or asset names): the host registers them again.
        public static void Reset()
        {
            PlayerPrefs.Flush();
            StandInWorld.ResetAll();
            CoroutineRunner.ResetAll();
            InvokeTimers.ResetAll();
            SceneManager.ResetState();
            Resources.ClearLoaded();
            PlayerPrefs.Clear();
            dataFolder = null;
            Time.ResetClock();
            Errors.Clear();
            inFrame = false;
            Input.Reset();
            Physics.Reset();
            Screen.Reset();
            StandInPlatform.Reset();
            StandInSocial.Reset();
            UnityEngine.Purchasing.StandInStore.Approve = false;
            GoogleMobileAds.Api.RewardBasedVideoAd.ResetInstance();
        }

        // One frame: scene loads asked for, input, Start, Update, coroutines, Invoke, LateUpdate, FixedUpdate + physics,
        // end-of-frame coroutines, destroys, then the clock advances.
        public static void Step()
        {
            if (inFrame)
            {
                throw new InvalidOperationException("StandIn.Step called from inside a frame");
            }
            inFrame = true;
            try
            {
                if (!SceneManager.everLoaded && !SceneManager.HasPending && SceneManager.HasRegistered)
                {
                    SceneManager.QueueBoot();
                }
                SceneManager.ProcessPending();
                Input.BeginFrame();
                StandInWorld.RunStarts();
                StandInWorld.RunPass(StandInWorld.Pass.Update);
                CoroutineRunner.Tick(CoroutineRunner.Phase.AfterUpdate);
                InvokeTimers.Tick();
                StandInWorld.RunPass(StandInWorld.Pass.LateUpdate);
                if (Time.timeScale > 0f)
                {
                    StandInWorld.RunPass(StandInWorld.Pass.FixedUpdate);
                    CoroutineRunner.Tick(CoroutineRunner.Phase.AfterFixedUpdate);
                    Physics.StepFixed();
                }
                CoroutineRunner.Tick(CoroutineRunner.Phase.EndOfFrame);
                StandInWorld.ProcessDestroyQueue();
                Input.EndFrame();
                Time.Advance();
                StandInWorld.Compact();
                PlayerPrefs.Flush();
            }
            finally
            {
                inFrame = false;
            }
        }

        // Frames for that many real (unscaled) seconds.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.frameLength - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static GameObject FindActive(string name)
        {
            return StandInWorld.FindActiveByPath(name);
        }

        // The path of names from the root, in the one form that FindActive, Tap, Hold and Release take.
        public static string PathOf(Transform t)
        {
            string path = StandInWorld.PathName(t);
            for (Transform p = t.parentRef; p != null; p = p.parentRef)
            {
                path = StandInWorld.PathName(p) + "/" + path;
            }
            return path;
        }

        static GameObject Target(string name)
        {
            GameObject g = FindActive(name);
            if (g == null)
            {
                throw new ArgumentException("No active object named '" + name + "'");
            }
            return g;
        }

        public static void Tap(string name)
        {
            Input.HostTap(Target(name));
        }

        public static void Tap(GameObject target)
        {
            Input.HostTap(target);
        }

        public static void Hold(string name)
        {
            Input.HostHold(Target(name));
        }

        public static void Release(string name)
        {
            Input.HostRelease(Target(name));
        }

        public static void Key(KeyCode key)
        {
            Input.HostKey(key);
        }

        public static void Tilt(float x)
        {
            Input.HostTilt(x);
        }

        public static void Pause(bool paused)
        {
            StandInWorld.Broadcast("OnApplicationPause", paused);
            PlayerPrefs.Flush();
        }

        public static void Quit()
        {
            StandInWorld.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        internal static void WriteLog(string line)
        {
            Action<string> log = Log;
            if (log != null)
            {
                log(line);
            }
        }
    }
}
