// Stand-in for Unity's Object.Instantiate (engine code, not available here): deep copy of a GameObject hierarchy or an asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Clones a GameObject, or the GameObject of a Component, in two passes. CloneHierarchy builds
    /// bare copies of each object, transform and component and maps every source to its copy.
    /// CopyComponent then fills the copies' serialized fields, and CopyValue turns references found
    /// in the map into references to the copies while deep-copying arrays, lists, structs and
    /// serializable classes, giving null past a nesting depth of 10. The pose is set next, and
    /// StandInWorld.ActivateBuilt gets the built objects only after EndDefer. The result is the
    /// clone, or for a Component the matching component on it; any other object goes to CloneAsset,
    /// a field copy named with "(Clone)".
    /// </summary>
    internal static class ObjectCloner
    {
        sealed class RefComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object o)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
            }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if (ReferenceEquals(original, null) || original.isDestroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            if (srcGo == null && original is Component)
            {
                srcGo = ((Component)original).go;
            }
            if (srcGo == null)
            {
                return CloneAsset(original);
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefComparer());
            StandInWorld.BeginDefer();
            GameObject clone;
            List<GameObject> built = null;
            try
            {
                clone = CloneHierarchy(srcGo, map);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    Component from = pair.Key as Component;
                    if (from != null)
                    {
                        CopyComponent(from, (Component)pair.Value, map);
                    }
                }
                clone.name = srcGo.name + "(Clone)";
                Transform t = clone.transformRef;
                Transform src = srcGo.transformRef;
                if (hasPose)
                {
                    if (parent != null)
                    {
                        t.SetParent(parent, false);
                    }
                    t.position = pos;
                    t.rotation = rot;
                }
                else if (parent != null)
                {
                    if (worldSpace)
                    {
                        t.localPositionField = src.position;
                        t.localRotationField = src.rotation;
                        t.SetParent(parent, true);
                    }
                    else
                    {
                        t.SetParent(parent, false);
                    }
                }
                else if (src.parentRef != null)
                {
                    t.localPositionField = src.position;
                    t.localRotationField = src.rotation;
                }
            }
            finally
            {
                built = StandInWorld.EndDefer();
            }
            StandInWorld.ActivateBuilt(built);

            if (original is GameObject)
            {
                return clone;
            }
            return (Object)map[original];
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name);
            g.tag = src.tag;
            g.layer = src.layer;
            g.activeSelfField = src.activeSelfField;
            g.hideFlags = src.hideFlags;
            map[src] = g;

            Transform st = src.transformRef;
            if (st is RectTransform)
            {
                StandInWorld.ReplaceTransform(g, new RectTransform());
            }
            Transform gt = g.transformRef;
            gt.localPositionField = st.localPositionField;
            gt.localRotationField = st.localRotationField;
            gt.localScaleField = st.localScaleField;
            map[st] = gt;

            for (int i = 1; i < src.components.Count; i++)
            {
                Component c = src.components[i];
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)nc).EnabledField = b.EnabledField;
                }
                nc.filled = c.filled;
                StandInWorld.Attach(g, nc);
                map[c] = nc;
            }

            foreach (Transform child in st.children)
            {
                GameObject cc = CloneHierarchy(child.go, map);
                cc.transformRef.parentRef = gt;
                gt.children.Add(cc.transformRef);
                cc.sceneData = null;
            }
            return g;
        }

        static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
        {
            Type type = from.GetType();
            if (SerializedFields.IsEngineType(type))
            {
                foreach (FieldInfo f in SerializedFields.OfEngine(type))
                {
                    object v = f.GetValue(from);
                    Object o = v as Object;
                    if (o != null)
                    {
                        Object mapped;
                        if (map.TryGetValue(o, out mapped))
                        {
                            v = mapped;
                        }
                    }
                    f.SetValue(to, v);
                }
                return;
            }
            foreach (FieldInfo f in SerializedFields.Of(type))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
            }
        }

        internal static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            Object o = v as Object;
            if (o != null)
            {
                Object mapped;
                if (map != null && map.TryGetValue(o, out mapped))
                {
                    return mapped;
                }
                return o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string)
            {
                return v;
            }
            if (depth > 10)
            {
                return null;
            }
            Array a = v as Array;
            if (a != null)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                }
                return na;
            }
            if (SerializedFields.IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            if (t.IsValueType)
            {
                if (SerializedFields.IsEngineType(t))
                {
                    return v;
                }
                object boxed = v;
                foreach (FieldInfo f in SerializedFields.Of(t))
                {
                    f.SetValue(boxed, CopyValue(f.GetValue(v), map, depth + 1));
                }
                return boxed;
            }
            if (SerializedFields.IsSerializableClass(t) || (SerializedFields.IsEngineType(t) && t.IsDefined(typeof(SerializableAttribute), false)))
            {
                object copy = SerializedFields.NewInstance(t);
                List<FieldInfo> fields = SerializedFields.IsEngineType(t) ? SerializedFields.OfEngine(t) : SerializedFields.Of(t);
                foreach (FieldInfo f in fields)
                {
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                }
                return copy;
            }
            return v;
        }

        static Object CloneAsset(Object original)
        {
            Type type = original.GetType();
            Object copy;
            if (original is ScriptableObject)
            {
                copy = ScriptableObject.CreateInstance(type);
            }
            else
            {
                copy = (Object)SerializedFields.NewInstance(type);
            }
            List<FieldInfo> fields = SerializedFields.IsEngineType(type) ? SerializedFields.OfEngine(type) : SerializedFields.Of(type);
            foreach (FieldInfo f in fields)
            {
                object v = f.GetValue(original);
                f.SetValue(copy, SerializedFields.IsEngineType(type) ? v : CopyValue(v, null, 0));
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
