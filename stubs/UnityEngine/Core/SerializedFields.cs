// Stand-in for Unity's serializer rules (engine code, not available here): which fields a scene, prefab or clone carries.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();
        static readonly Dictionary<Type, List<FieldInfo>> engineCache = new Dictionary<Type, List<FieldInfo>>();

        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == EngineAssembly;
        }

        static bool IsCoreBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);
        }

        // Public or [SerializeField], not static, not [NonSerialized], not readonly or const, of a type Unity can serialize.
        internal static List<FieldInfo> Of(Type type)
        {
            List<FieldInfo> list;
            if (cache.TryGetValue(type, out list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), true))
                    {
                        continue;
                    }
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    // Fields of interface type are kept here, though Unity's serializer skips them
                    // unless they are marked [SerializeReference].
                    if (!IsSerializableType(f.FieldType) && !f.FieldType.IsInterface)
                    {
                        continue;
                    }
                    list.Add(f);
                }
            }
            cache[type] = list;
            return list;
        }

        // Engine components keep their whole state: every instance field below the core base classes.
        internal static List<FieldInfo> OfEngine(Type type)
        {
            List<FieldInfo> list;
            if (engineCache.TryGetValue(type, out list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsLiteral)
                    {
                        list.Add(f);
                    }
                }
            }
            engineCache[type] = list;
            return list;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (IsList(t))
            {
                // A list of lists or an array of arrays passes this check, whereas Unity does not
                // serialize such nested collections.
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType)
            {
                return IsEngineType(t) || (t.IsDefined(typeof(SerializableAttribute), false) && !IsSystemType(t));
            }
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return IsSerializableClass(t);
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
                && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericTypeDefinition
                && t.IsDefined(typeof(SerializableAttribute), false)
                && !IsSystemType(t);
        }

        static bool IsSystemType(Type t)
        {
            return t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."));
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            }
        }
    }
}
