// Stand-in for the Unity engine's inner loop (engine code, not available here): object registry, lifecycle messages, destroy queue.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class MessageMethod
    {
        internal MethodInfo method;
        internal int paramCount;
        internal Type paramType;
    }

    internal static class StandInWorld
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MessageMethod>> messageCache = new Dictionary<Type, Dictionary<string, MessageMethod>>();

        // While a scene (or a clone) is being built, lifecycle messages wait until it is complete.
        static int deferDepth;
        static List<GameObject> created;
        static readonly Stack<List<GameObject>> createdStack = new Stack<List<GameObject>>();
        // While a prefab is being built for Resources, new objects are assets outside the scenes.
        static int assetDepth;

        internal static bool Deferred
        {
            get { return deferDepth > 0; }
        }

        internal static bool BuildingAsset
        {
            get { return assetDepth > 0; }
        }

        // ---- registry ----

        internal static void RegisterGameObject(GameObject g)
        {
            if (assetDepth > 0)
            {
                g.isAsset = true;
            }
            else
            {
                objects.Add(g);
                g.sceneData = SceneManager.ActiveData;
            }
            if (created != null)
            {
                created.Add(g);
            }
        }

        internal static List<GameObject> LiveGameObjects()
        {
            List<GameObject> list = new List<GameObject>(objects.Count);
            foreach (GameObject g in objects)
            {
                if (!g.isDestroyed)
                {
                    list.Add(g);
                }
            }
            return list;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in LiveGameObjects())
            {
                if (!includeInactive && !g.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(g))
                {
                    found.Add(g);
                    continue;
                }
                foreach (Component c in g.components)
                {
                    if (type.IsInstanceOfType(c) && !c.isDestroyed)
                    {
                        found.Add(c);
                    }
                }
            }
            return found;
        }

        internal static GameObject FindActiveByPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject g in LiveGameObjects())
            {
                if (!g.activeInHierarchy || !NameMatches(g.transformRef, parts[parts.Length - 1]))
                {
                    continue;
                }
                Transform t = g.transformRef;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.parentRef;
                    if (t == null || !NameMatches(t, parts[i]))
                    {
                        ok = false;
                        break;
                    }
                }
                if (ok && rooted && t.parentRef != null)
                {
                    ok = false;
                }
                if (ok)
                {
                    return g;
                }
            }
            return null;
        }

        // A path part is a name, or the name as PathName gives it (NAME#K for a same-named sibling).
        static bool NameMatches(Transform t, string part)
        {
            return t.go.name == part || (part.IndexOf('#') >= 0 && PathName(t) == part);
        }

        // An object's name in a path: same-named siblings (clones of one pattern) are told apart by their order under their
        // parent as NAME#1, NAME#2 ...; a unique name, or a root's, stays as it is.
        internal static string PathName(Transform t)
        {
            if (t.parentRef == null)
            {
                return t.go.name;
            }
            int index = 0, count = 0;
            foreach (Transform sibling in t.parentRef.children)
            {
                if (sibling.go.name == t.go.name)
                {
                    count++;
                    index = ReferenceEquals(sibling, t) ? count : index;
                }
            }
            return count > 1 ? t.go.name + "#" + index : t.go.name;
        }

        internal static int RootIndex(Transform t)
        {
            int index = 0;
            foreach (GameObject g in LiveGameObjects())
            {
                if (g.transformRef.parentRef == null && g.sceneData == t.go.sceneData)
                {
                    if (ReferenceEquals(g.transformRef, t))
                    {
                        return index;
                    }
                    index++;
                }
            }
            return 0;
        }

        internal static void CollectHierarchy(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (Transform child in g.transformRef.children)
            {
                CollectHierarchy(child.go, list);
            }
        }

        // ---- components ----

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                throw new ArgumentException("AddComponent asking for invalid type");
            }
            if (type.IsAbstract)
            {
                Debug.LogError("Cannot add component of abstract type " + type.Name);
                return null;
            }
            if (type == typeof(Transform))
            {
                return g.transformRef;
            }
            if (type == typeof(RectTransform))
            {
                if (!(g.transformRef is RectTransform))
                {
                    ReplaceTransform(g, new RectTransform());
                }
                return g.transformRef;
            }
            foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent r = (RequireComponent)a;
                foreach (Type required in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && g.GetComponent(required) == null)
                    {
                        AddComponent(g, required);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(g, c);
            if (!g.isAsset && deferDepth == 0)
            {
                SerializedFiller.FillDefaults(c);
                if (g.activeInHierarchy)
                {
                    Activate(c);
                }
            }
            return c;
        }

        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !g.isAsset)
            {
                behaviours.Add(mb);
            }
        }

        internal static void ReplaceTransform(GameObject g, Transform nt)
        {
            Transform old = g.transformRef;
            nt.go = g;
            nt.localPositionField = old.localPositionField;
            nt.localRotationField = old.localRotationField;
            nt.localScaleField = old.localScaleField;
            nt.parentRef = old.parentRef;
            if (old.parentRef != null)
            {
                int i = old.parentRef.children.IndexOf(old);
                old.parentRef.children[i] = nt;
            }
            foreach (Transform child in old.children)
            {
                child.parentRef = nt;
                nt.children.Add(child);
            }
            old.children.Clear();
            g.components[0] = nt;
            g.transformRef = nt;
            old.isDestroyed = true;
        }

        // ---- lifecycle ----

        static bool IsEnabled(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null || b.EnabledField;
        }

        internal static void Activate(Component c)
        {
            if (c.isDestroyed || c.go.isAsset)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                c.EngineAwake();
                if (c is MonoBehaviour)
                {
                    CallMessage(c, "Awake", null);
                }
            }
            if (c.isDestroyed || !c.go.activeInHierarchy)
            {
                return;
            }
            RaiseEnable(c);
        }

        static void RaiseEnable(Component c)
        {
            if (!c.enableRaised && IsEnabled(c))
            {
                c.enableRaised = true;
                c.EngineOnEnable();
                if (c is MonoBehaviour)
                {
                    CallMessage(c, "OnEnable", null);
                }
            }
        }

        static void Deactivate(Component c)
        {
            if (c.enableRaised)
            {
                c.enableRaised = false;
                c.EngineOnDisable();
                if (c is MonoBehaviour)
                {
                    CallMessage(c, "OnDisable", null);
                }
            }
        }

        internal static void HierarchyActivationChanged(GameObject root, bool nowActive)
        {
            if (root.isAsset || deferDepth > 0)
            {
                return;
            }
            List<GameObject> affected = new List<GameObject>();
            CollectActiveSelf(root, affected);
            foreach (GameObject g in affected)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (nowActive)
                    {
                        if (g.activeInHierarchy)
                        {
                            Activate(c);
                        }
                    }
                    else
                    {
                        Deactivate(c);
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null)
                        {
                            CoroutineRunner.StopAll(mb);
                        }
                    }
                }
            }
        }

        static void CollectActiveSelf(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (Transform child in g.transformRef.children)
            {
                if (child.go.activeSelfField)
                {
                    CollectActiveSelf(child.go, list);
                }
            }
        }

        internal static void BehaviourEnabledChanged(Behaviour b)
        {
            if (b.go == null || b.isDestroyed || b.go.isAsset || deferDepth > 0)
            {
                return;
            }
            if (b.EnabledField)
            {
                if (b.awoken && b.go.activeInHierarchy)
                {
                    RaiseEnable(b);
                }
            }
            else
            {
                Deactivate(b);
            }
        }

        // ---- building scenes and clones ----

        internal static void BeginDefer()
        {
            deferDepth++;
            if (created != null)
            {
                createdStack.Push(created);
            }
            else
            {
                createdStack.Push(null);
            }
            created = new List<GameObject>();
        }

        internal static List<GameObject> EndDefer()
        {
            deferDepth--;
            List<GameObject> mine = created;
            created = createdStack.Pop();
            if (created != null)
            {
                created.AddRange(mine);
            }
            return mine;
        }

        internal static void BeginAsset()
        {
            assetDepth++;
        }

        internal static void EndAsset()
        {
            assetDepth--;
        }

        // Runs Awake/OnEnable for built objects once the whole build is complete (not while an outer build is open).
        internal static void ActivateBuilt(List<GameObject> built)
        {
            if (deferDepth > 0)
            {
                return;
            }
            foreach (GameObject g in built)
            {
                if (g.isDestroyed || g.isAsset || !g.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (g.activeInHierarchy)
                    {
                        Activate(c);
                    }
                }
            }
        }

        internal static void BuildScene(Action build)
        {
            BeginDefer();
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            SerializedFiller.FillBuilt(created);
            List<GameObject> built = EndDefer();
            ActivateBuilt(built);
        }

        internal static void UnloadAllScenes()
        {
            SceneData keep = SceneManager.DontDestroyScene;
            foreach (GameObject g in LiveGameObjects())
            {
                if (!g.isDestroyed && g.transformRef.parentRef == null && g.sceneData != keep)
                {
                    DestroyNow(g);
                }
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject;
            if (g == null && target is Component)
            {
                g = ((Component)target).go;
            }
            if (g == null || g.isAsset)
            {
                return;
            }
            if (g.transformRef.parentRef != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            g.sceneData = SceneManager.DontDestroyScene;
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + (t > 0f ? t : 0f)));
        }

        internal static void ProcessDestroyQueue()
        {
            if (destroyQueue.Count == 0)
            {
                return;
            }
            List<Object> due = new List<Object>();
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                if (destroyQueue[i].Value <= Time.time)
                {
                    due.Add(destroyQueue[i].Key);
                    destroyQueue.RemoveAt(i);
                    i--;
                }
            }
            foreach (Object o in due)
            {
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed)
            {
                return;
            }
            GameObject g = obj as GameObject;
            Component c = obj as Component;
            if (g != null)
            {
                DestroyGameObject(g);
            }
            else if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                Deactivate(c);
                if (c.awoken)
                {
                    c.EngineOnDestroy();
                    if (c is MonoBehaviour)
                    {
                        CallMessage(c, "OnDestroy", null);
                    }
                }
                c.go.components.Remove(c);
                MarkDestroyed(c);
            }
            else
            {
                // An Object that is neither a GameObject nor a component, such as a
                // ScriptableObject, is only marked destroyed here, and no OnDisable or OnDestroy
                // reaches it. Unity calls both on a ScriptableObject that is destroyed.
                obj.isDestroyed = true;
            }
        }

        static void DestroyGameObject(GameObject g)
        {
            List<GameObject> all = new List<GameObject>();
            CollectHierarchy(g, all);
            foreach (GameObject x in all)
            {
                foreach (Component c in x.components.ToArray())
                {
                    Deactivate(c);
                }
            }
            foreach (GameObject x in all)
            {
                foreach (Component c in x.components.ToArray())
                {
                    if (c.awoken && !c.isDestroyed)
                    {
                        c.EngineOnDestroy();
                        if (c is MonoBehaviour)
                        {
                            CallMessage(c, "OnDestroy", null);
                        }
                    }
                }
            }
            Transform t = g.transformRef;
            if (t.parentRef != null)
            {
                t.parentRef.children.Remove(t);
                t.parentRef = null;
            }
            foreach (GameObject x in all)
            {
                x.isDestroyed = true;
                foreach (Component c in x.components)
                {
                    MarkDestroyed(c);
                }
            }
        }

        static void MarkDestroyed(Component c)
        {
            c.isDestroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                CoroutineRunner.StopAll(mb);
                InvokeTimers.Cancel(mb, null);
            }
        }

        // Drops destroyed objects from the registry lists.
        internal static void Compact()
        {
            objects.RemoveAll(g => g.isDestroyed);
            behaviours.RemoveAll(b => b.isDestroyed);
        }

        // ---- frame passes ----

        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.isDestroyed && !mb.started && mb.enableRaised)
                {
                    mb.started = true;
                    object result = CallMessage(mb, "Start", null);
                    System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
                    if (routine != null && !mb.isDestroyed)
                    {
                        CoroutineRunner.Start(mb, routine, "Start");
                    }
                }
            }
        }

        internal enum Pass
        {
            Update,
            LateUpdate,
            FixedUpdate
        }

        internal static void RunPass(Pass pass)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.isDestroyed || !mb.started || !mb.enableRaised)
                {
                    continue;
                }
                if (!mb.callsBuilt)
                {
                    BuildCalls(mb);
                }
                Action call = pass == Pass.Update ? mb.updateCall : pass == Pass.LateUpdate ? mb.lateUpdateCall : mb.fixedUpdateCall;
                if (call == null)
                {
                    continue;
                }
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                }
            }
        }

        static void BuildCalls(MonoBehaviour mb)
        {
            mb.callsBuilt = true;
            mb.updateCall = MakeCall(mb, "Update");
            mb.lateUpdateCall = MakeCall(mb, "LateUpdate");
            mb.fixedUpdateCall = MakeCall(mb, "FixedUpdate");
        }

        static Action MakeCall(MonoBehaviour mb, string name)
        {
            MessageMethod m = FindMessage(mb.GetType(), name);
            if (m == null)
            {
                return null;
            }
            if (m.paramCount == 0 && m.method.ReturnType == typeof(void))
            {
                return (Action)Delegate.CreateDelegate(typeof(Action), mb, m.method);
            }
            return delegate { InvokeMethod(mb, m, null); };
        }

        // Sends OnApplicationPause / OnApplicationQuit style messages to every live behaviour.
        internal static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.isDestroyed && mb.go.activeInHierarchy)
                {
                    CallMessage(mb, message, arg);
                }
            }
        }

        // ---- messages ----

        static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)
                || t == typeof(ScriptableObject) || t == typeof(object);
        }

        // Unity's rule: the most-derived declaration of the name wins, whatever its access.
        internal static MessageMethod FindMessage(Type type, string name)
        {
            Dictionary<string, MessageMethod> byName;
            if (!messageCache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MessageMethod>();
                messageCache[type] = byName;
            }
            MessageMethod found;
            if (byName.TryGetValue(name, out found))
            {
                return found;
            }
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.IsAbstract)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length > 1)
                    {
                        continue;
                    }
                    found = new MessageMethod { method = m, paramCount = ps.Length, paramType = ps.Length == 1 ? ps[0].ParameterType : null };
                    if (ps.Length == 0)
                    {
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            byName[name] = found;
            return found;
        }

        internal static object CallMessage(Object target, string name, object arg)
        {
            MessageMethod m = FindMessage(target.GetType(), name);
            if (m == null)
            {
                return null;
            }
            return InvokeMethod(target, m, arg);
        }

        internal static object InvokeMethod(object target, MessageMethod m, object arg)
        {
            object[] args = null;
            if (m.paramCount == 1)
            {
                object value = arg;
                if (value == null && m.paramType.IsValueType)
                {
                    value = Activator.CreateInstance(m.paramType);
                }
                args = new object[] { value };
            }
            try
            {
                return m.method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>
        /// Inactive GameObjects still get the message in this stub, because nothing here checks
        /// activeInHierarchy. Unity does not send messages to inactive objects.
        /// </summary>
        internal static bool SendMessage(GameObject g, string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.isDestroyed)
                {
                    continue;
                }
                MessageMethod m = FindMessage(c.GetType(), methodName);
                if (m == null)
                {
                    continue;
                }
                if (m.paramCount == 1 && value != null && !m.paramType.IsInstanceOfType(value))
                {
                    continue;
                }
                received = true;
                InvokeMethod(c, m, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
            return received;
        }

        // ---- reset ----

        internal static void ResetAll()
        {
            foreach (GameObject g in objects)
            {
                g.isDestroyed = true;
                foreach (Component c in g.components)
                {
                    c.isDestroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            deferDepth = 0;
            assetDepth = 0;
            created = null;
            createdStack.Clear();
        }
    }
}
