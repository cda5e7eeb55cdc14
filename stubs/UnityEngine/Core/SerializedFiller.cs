// Stand-in for what Unity's scene/prefab deserializer gives fields that the host's builders leave null (see DESIGN.md "Serialized fields").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFiller
    {
        enum Mode
        {
            Defaults,   // strings, arrays, lists, [Serializable] classes (what a fresh AddComponent or CreateInstance gets)
            Assets,     // plus placeholder assets (ScriptableObject loaded from Resources)
            Full        // plus component and GameObject references (scene or prefab built by the host)
        }

        sealed class Context
        {
            internal Mode mode;
            internal List<GameObject> work;
            internal readonly HashSet<Type> visiting = new HashSet<Type>();
        }

        // Fills every game component on the built objects; objects the filler creates join the list.
        internal static void FillBuilt(List<GameObject> work)
        {
            Context ctx = new Context { mode = Mode.Full, work = work };
            for (int i = 0; i < work.Count; i++)
            {
                GameObject g = work[i];
                if (g.isDestroyed)
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (c.filled)
                    {
                        continue;
                    }
                    c.filled = true;
                    if (!SerializedFields.IsEngineType(c.GetType()))
                    {
                        FillInstance(c, g, ctx);
                    }
                }
            }
        }

        internal static void FillPrefab(GameObject root)
        {
            List<GameObject> work = new List<GameObject>();
            StandInWorld.CollectHierarchy(root, work);
            FillBuilt(work);
        }

        internal static void FillDefaults(Component c)
        {
            if (c.filled || SerializedFields.IsEngineType(c.GetType()))
            {
                return;
            }
            c.filled = true;
            FillInstance(c, c.go, new Context { mode = Mode.Defaults });
        }

        internal static void FillDefaults(ScriptableObject so)
        {
            if (!SerializedFields.IsEngineType(so.GetType()))
            {
                FillInstance(so, null, new Context { mode = Mode.Defaults });
            }
        }

        internal static void FillAssets(ScriptableObject so)
        {
            if (!SerializedFields.IsEngineType(so.GetType()))
            {
                FillInstance(so, null, new Context { mode = Mode.Assets });
            }
        }

        static void FillInstance(object obj, GameObject owner, Context ctx)
        {
            foreach (FieldInfo f in SerializedFields.Of(obj.GetType()))
            {
                object v = f.GetValue(obj);
                Type ft = f.FieldType;
                if (v == null || (v is Object && ((Object)v).isDestroyed && ctx.mode == Mode.Full))
                {
                    object nv = MakeValue(ft, f.Name, owner, ctx);
                    if (nv != null)
                    {
                        f.SetValue(obj, nv);
                    }
                    continue;
                }
                if (v is Object)
                {
                    continue;
                }
                if (v is Array)
                {
                    FillElements((IList)v, ft.GetElementType(), f.Name, owner, ctx, true);
                }
                else if (SerializedFields.IsList(ft))
                {
                    FillElements((IList)v, ft.GetGenericArguments()[0], f.Name, owner, ctx, false);
                }
                else if (ft.IsValueType)
                {
                    if (!SerializedFields.IsEngineType(ft) && !ft.IsPrimitive && !ft.IsEnum && !ctx.visiting.Contains(ft))
                    {
                        ctx.visiting.Add(ft);
                        FillInstance(v, owner, ctx);
                        ctx.visiting.Remove(ft);
                        f.SetValue(obj, v);
                    }
                }
                else if (SerializedFields.IsSerializableClass(v.GetType()) && !ctx.visiting.Contains(v.GetType()))
                {
                    ctx.visiting.Add(v.GetType());
                    FillInstance(v, owner, ctx);
                    ctx.visiting.Remove(v.GetType());
                }
            }
        }

        static void FillElements(IList list, Type elementType, string name, GameObject owner, Context ctx, bool fillNulls)
        {
            for (int i = 0; i < list.Count; i++)
            {
                object v = list[i];
                if (v == null)
                {
                    if (!fillNulls)
                    {
                        continue;
                    }
                    object nv;
                    if (typeof(Component).IsAssignableFrom(elementType) && !SerializedFields.IsEngineType(elementType) && ctx.mode == Mode.Full)
                    {
                        nv = NewChildComponent(elementType, name + i, owner, ctx);
                    }
                    else
                    {
                        nv = MakeValue(elementType, name + i, owner, ctx);
                    }
                    if (nv != null)
                    {
                        list[i] = nv;
                    }
                }
                else if (!(v is Object) && !elementType.IsValueType && SerializedFields.IsSerializableClass(v.GetType()) && !ctx.visiting.Contains(v.GetType()))
                {
                    ctx.visiting.Add(v.GetType());
                    FillInstance(v, owner, ctx);
                    ctx.visiting.Remove(v.GetType());
                }
            }
        }

        static object MakeValue(Type ft, string name, GameObject owner, Context ctx)
        {
            if (ft == typeof(string))
            {
                return "";
            }
            if (ft.IsArray)
            {
                return Array.CreateInstance(ft.GetElementType(), 0);
            }
            if (SerializedFields.IsList(ft))
            {
                return Activator.CreateInstance(ft);
            }
            if (SerializedFields.IsSerializableClass(ft))
            {
                // A type already being filled further up this path is left null, so a class
                // containing itself stops after one level. Unity instead nests such classes down
                // to its serialization depth limit of 10.
                if (ctx.visiting.Contains(ft))
                {
                    return null;
                }
                object inst = SerializedFields.NewInstance(ft);
                ctx.visiting.Add(ft);
                FillInstance(inst, owner, ctx);
                ctx.visiting.Remove(ft);
                return inst;
            }
            if (ctx.mode == Mode.Defaults)
            {
                return null;
            }
            // From here on the stub goes beyond Unity's deserializer, which leaves unassigned
            // object references null. Here, in Assets and Full mode, an unassigned asset field
            // gets a blank placeholder named after the field. In Full mode only, an unassigned
            // GameObject, component or interface field gets a live matching component or a new
            // child object.
            bool isReference = ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) || ft.IsInterface;
            if (!isReference && typeof(Object).IsAssignableFrom(ft))
            {
                return Placeholder(ft, name);
            }
            if (!isReference || ctx.mode != Mode.Full || owner == null)
            {
                return null;
            }
            if (ft == typeof(GameObject))
            {
                return NewChild(owner, name, ctx);
            }
            if (ft.IsInterface)
            {
                Component live = FindLive(ft, owner);
                if (live != null)
                {
                    return live;
                }
                Type only = SingleImplementation(ft);
                return only == null ? null : NewChildComponent(only, name, owner, ctx);
            }
            if (!SerializedFields.IsEngineType(ft))
            {
                Component live = FindLive(ft, owner);
                if (live != null)
                {
                    return live;
                }
                return ft.IsAbstract ? null : NewChildComponent(ft, name, owner, ctx);
            }
            // An engine component: a blank child object named after the field carrying it.
            if (ft == typeof(Transform))
            {
                return NewChild(owner, name, ctx).transformRef;
            }
            Type concrete = ConcreteEngineType(ft);
            return concrete == null ? null : NewChildComponent(concrete, name, owner, ctx);
        }

        // A blank asset standing for art the scene referenced (Sprite, Material, AudioClip, Font ...).
        internal static Object Placeholder(Type ft, string name)
        {
            Type concrete = ConcreteEngineType(ft);
            if (concrete == null)
            {
                return null;
            }
            Object o;
            if (typeof(ScriptableObject).IsAssignableFrom(concrete))
            {
                o = ScriptableObject.CreateInstance(concrete);
            }
            else
            {
                try
                {
                    o = (Object)Activator.CreateInstance(concrete, true);
                }
                catch (MissingMethodException)
                {
                    return null;
                }
            }
            o.name = name;
            return o;
        }

        static Type ConcreteEngineType(Type ft)
        {
            if (!ft.IsAbstract)
            {
                if (ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour) || ft == typeof(Object))
                {
                    return null;
                }
                return ft;
            }
            string preferred = ft.Name == "Texture" ? "Texture2D" : ft.Name == "Renderer" ? "MeshRenderer" : ft.Name == "Collider" ? "BoxCollider" : null;
            Type best = null;
            foreach (Type t in ft.Assembly.GetTypes())
            {
                if (t.Name == preferred && !t.IsAbstract && ft.IsAssignableFrom(t))
                {
                    return t;
                }
            }
            foreach (Type t in ft.Assembly.GetTypes())
            {
                if (!t.IsAbstract && ft.IsAssignableFrom(t) && t.IsPublic)
                {
                    if (best == null || Depth(t) < Depth(best) || (Depth(t) == Depth(best) && string.CompareOrdinal(t.Name, best.Name) < 0))
                    {
                        best = t;
                    }
                }
            }
            return best;
        }

        static int Depth(Type t)
        {
            int d = 0;
            for (Type b = t; b != null; b = b.BaseType)
            {
                d++;
            }
            return d;
        }

        static readonly Dictionary<Type, Type> implementations = new Dictionary<Type, Type>();

        static Type SingleImplementation(Type iface)
        {
            Type found;
            if (implementations.TryGetValue(iface, out found))
            {
                return found;
            }
            found = null;
            int count = 0;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm == SerializedFields.EngineAssembly || asm.IsDynamic)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, x => x != null);
                }
                foreach (Type t in types)
                {
                    if (!t.IsAbstract && typeof(Component).IsAssignableFrom(t) && iface.IsAssignableFrom(t))
                    {
                        found = t;
                        count++;
                    }
                }
            }
            if (count != 1)
            {
                found = null;
            }
            implementations[iface] = found;
            return found;
        }

        // The instance of that type in the owner's own hierarchy, else in the loaded scenes (active ones first).
        static Component FindLive(Type type, GameObject owner)
        {
            Component[] own = owner.transformRef.root.go.GetComponentsInChildren(type, true);
            if (own.Length > 0)
            {
                return own[0];
            }
            Component inactive = null;
            foreach (GameObject g in StandInWorld.LiveGameObjects())
            {
                foreach (Component c in g.components)
                {
                    if (type.IsInstanceOfType(c) && !c.isDestroyed)
                    {
                        if (g.activeInHierarchy)
                        {
                            return c;
                        }
                        if (inactive == null)
                        {
                            inactive = c;
                        }
                    }
                }
            }
            return inactive;
        }

        static GameObject NewChild(GameObject owner, string name, Context ctx)
        {
            GameObject g = new GameObject(name);
            g.transformRef.SetParent(owner.transformRef, false);
            if (ctx.work != null && !ctx.work.Contains(g))
            {
                ctx.work.Add(g);
            }
            return g;
        }

        static Component NewChildComponent(Type type, string name, GameObject owner, Context ctx)
        {
            GameObject g = NewChild(owner, name, ctx);
            return StandInWorld.AddComponent(g, type);
        }
    }
}
