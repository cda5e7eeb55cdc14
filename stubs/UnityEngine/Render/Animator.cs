// Stand-in for Unity's UnityEngine.Animator (engine code, not available here): parameters, layer weights and speed kept as state; no state machine runs.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Parameters live beside the component, not in its fields, so that a copy made by Instantiate starts
        // with its own fresh set (as in Unity) instead of sharing the original's.
        private static readonly ConditionalWeakTable<Animator, Parameters> allParameters = new ConditionalWeakTable<Animator, Parameters>();

        private class Parameters
        {
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
            public readonly HashSet<string> triggers = new HashSet<string>();
            public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        }

        private Parameters State
        {
            get { return allParameters.GetValue(this, key => new Parameters()); }
        }

        public Animator()
        {
        }

        public float speed { get; set; } = 1f;

        // A trigger stays set: no state machine consumes it here.
        public void SetTrigger(string name)
        {
            State.triggers.Add(name);
        }

        // A trigger set and not consumed reads back as true, as through Unity's GetBool.
        public bool GetBool(string name)
        {
            bool value;
            if (State.bools.TryGetValue(name, out value))
            {
                return value;
            }
            return State.triggers.Contains(name);
        }

        public void SetBool(string name, bool value)
        {
            State.bools[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return State.floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            State.floats[name] = value;
        }

        // Layer 0 weighs 1 and the others 0 until set, as in Unity.
        public float GetLayerWeight(int layerIndex)
        {
            float value;
            if (State.layerWeights.TryGetValue(layerIndex, out value))
            {
                return value;
            }
            return layerIndex == 0 ? 1f : 0f;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            State.layerWeights[layerIndex] = weight;
        }
    }
}
