// Stand-in for Unity's UnityEngine.GameObject (engine code, not available here): components, activation, tag, layer, messages, Find.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeSelfField = true;
        // A prefab built for Resources: it lives outside the scenes and gets no lifecycle messages.
        internal bool isAsset;
        // The scene a root object belongs to (children belong to their root's scene).
        internal SceneData sceneData;
        /// <summary>
        /// Any string is stored as the tag and compared as plain text here, unlike Unity, where
        /// setting a tag that is not defined in the project throws.
        /// </summary>
        string tagField = "Untagged";
        int layerField;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            StandInWorld.RegisterGameObject(this);
            transformRef = new Transform();
            transformRef.go = this;
            components.Add(transformRef);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return transformRef; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Scene scene
        {
            get { return new Scene(EffectiveScene); }
        }

        internal SceneData EffectiveScene
        {
            get
            {
                Transform root = transformRef.root;
                return root.go.sceneData;
            }
        }

        public int layer
        {
            get { return layerField; }
            // Any int is kept as the layer in this stub, while Unity accepts only 0 to 31 and logs
            // an error otherwise.
            set { layerField = value; }
        }

        public string tag
        {
            get { return tagField; }
            set { tagField = value; }
        }

        public bool CompareTag(string tag)
        {
            // An undefined tag simply gives false in this stub, whereas Unity also logs an error
            // that the tag is not defined.
            return tagField == tag;
        }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform t = transformRef;
                while (t != null)
                {
                    if (!t.go.activeSelfField)
                    {
                        return false;
                    }
                    t = t.parentRef;
                }
                return true;
            }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            // On a destroyed object this returns quietly, unlike Unity, which throws a
            // MissingReferenceException when a destroyed GameObject is used.
            if (isDestroyed || activeSelfField == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeSelfField = value;
            bool after = activeInHierarchy;
            if (before != after)
            {
                StandInWorld.HierarchyActivationChanged(this, after);
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return StandInWorld.AddComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (c.GetType().Name == type || c.GetType().FullName == type)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents<T>(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    results.Add((T)(object)c);
                }
            }
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, found, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
            {
                result[i] = (T)(object)found[i];
            }
            return result;
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found, false);
            return found.ToArray();
        }

        void CollectInChildren(Type type, bool includeInactive, List<Component> found, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in transformRef.children)
            {
                child.go.CollectInChildren(type, includeInactive, found, firstOnly);
                if (firstOnly && found.Count > 0)
                {
                    return;
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            Transform t = transformRef;
            while (t != null)
            {
                if (t.go.activeInHierarchy)
                {
                    Component c = t.go.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
                t = t.parentRef;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Transform t = transformRef;
            while (t != null)
            {
                if (includeInactive || t.go.activeInHierarchy)
                {
                    foreach (Component c in t.go.components)
                    {
                        if (c is T)
                        {
                            list.Add((T)(object)c);
                        }
                    }
                }
                t = t.parentRef;
            }
            return list.ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            StandInWorld.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            StandInWorld.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            StandInWorld.SendMessage(this, methodName, value, true, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            StandInWorld.SendMessage(this, methodName, null, false, options);
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, false, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, true, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            BroadcastMessage(methodName, parameter, true, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, false, options);
        }

        void BroadcastMessage(string methodName, object parameter, bool hasParameter, SendMessageOptions options)
        {
            List<GameObject> all = new List<GameObject>();
            StandInWorld.CollectHierarchy(this, all);
            bool received = false;
            foreach (GameObject g in all)
            {
                if (g.activeInHierarchy && StandInWorld.SendMessage(g, methodName, parameter, hasParameter, SendMessageOptions.DontRequireReceiver))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            return StandInWorld.FindActiveByPath(name);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null here, unlike Unity, which throws a UnityException for a
            // tag that is not defined.
            foreach (GameObject g in StandInWorld.LiveGameObjects())
            {
                if (g.tagField == tag && g.activeInHierarchy)
                {
                    return g;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            // An undefined tag gives an empty array in this stub, while Unity throws for a tag
            // that is not defined.
            foreach (GameObject g in StandInWorld.LiveGameObjects())
            {
                if (g.tagField == tag && g.activeInHierarchy)
                {
                    list.Add(g);
                }
            }
            return list.ToArray();
        }
    }
}
