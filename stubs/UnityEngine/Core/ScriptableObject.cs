// Stand-in for Unity's UnityEngine.ScriptableObject (engine code, not available here): data assets, created or loaded from JSON.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = CreateRaw(type);
            Awaken(so);
            return so;
        }

        // An instance with its serialized fields at their defaults, before Awake/OnEnable (loading fills it first).
        internal static ScriptableObject CreateRaw(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            SerializedFiller.FillDefaults(so);
            return so;
        }

        internal static void Awaken(ScriptableObject so)
        {
            StandInWorld.CallMessage(so, "Awake", null);
            StandInWorld.CallMessage(so, "OnEnable", null);
        }
    }
}
