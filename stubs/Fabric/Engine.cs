// Stand-in for Fabric's engine-sound pack Fabric.SoundPack.Engine (outside code, not available here): state only, per sound event name.
using System.Collections.Generic;

namespace Fabric.SoundPack
{
    public static class Engine
    {
        private class EngineState
        {
            public bool Playing;
            public float RPM;
            public float Load;
            public float Volume = 1f;
        }

        private static readonly Dictionary<string, EngineState> engines = new Dictionary<string, EngineState>();

        private static EngineState Get(string eventName)
        {
            EngineState state;
            if (!engines.TryGetValue(eventName, out state))
            {
                state = new EngineState();
                engines[eventName] = state;
            }
            return state;
        }

        public static void Start(string eventName)
        {
            Get(eventName).Playing = true;
        }

        public static void Stop(string eventName)
        {
            Get(eventName).Playing = false;
        }

        public static void SetRPM(string eventName, float rpm)
        {
            Get(eventName).RPM = rpm;
        }

        public static void SetLoad(string eventName, float load)
        {
            Get(eventName).Load = load;
        }

        public static void SetVolume(string eventName, float volume)
        {
            Get(eventName).Volume = volume;
        }
    }
}
