// Stand-in for Unity's legacy UnityEngine.Animation, AnimationState and AnimationClip (engine code, not available here):
// Play marks a clip playing and it ends after its length in game time; nothing is moved.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // A blank placeholder clip lasts one second.
        public AnimationClip()
        {
        }

        public float length
        {
            get { return 1f; }
        }

        // Would pose the object at the given time; there is no pose to set here.
        public void SampleAnimation(GameObject go, float time)
        {
        }
    }

    public class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; private set; }

        public AnimationClip clip { get; internal set; }

        // True while the state plays.
        public bool enabled { get; set; }

        public float time { get; set; }

        public float speed { get; set; } = 1f;

        public float length
        {
            get { return ReferenceEquals(clip, null) ? 0f : clip.length; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour
    {
        // The playing states live beside the component, not in its fields, so that a copy made by Instantiate
        // starts with none of its own (as in Unity) instead of sharing the original's.
        private static readonly ConditionalWeakTable<Animation, Dictionary<string, AnimationState>> allStates =
            new ConditionalWeakTable<Animation, Dictionary<string, AnimationState>>();

        private AnimationClip clipValue;
        private bool clipAssigned;
        private float lastSync;

        private Dictionary<string, AnimationState> states
        {
            get { return allStates.GetValue(this, key => new Dictionary<string, AnimationState>()); }
        }

        public Animation()
        {
        }

        // The default clip. A scene's Animation has one; a blank one gets a one-second placeholder named after its object.
        public AnimationClip clip
        {
            get
            {
                if (!clipAssigned && ReferenceEquals(clipValue, null))
                {
                    clipValue = new AnimationClip();
                    clipValue.name = gameObject != null ? gameObject.name : "clip";
                }
                return clipValue;
            }
            set
            {
                clipValue = value;
                clipAssigned = true;
            }
        }

        public bool isPlaying
        {
            get
            {
                Sync();
                foreach (AnimationState state in states.Values)
                {
                    if (state.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // The state of a clip by name. The clips of a scene's Animation are not known here, so a name not seen
        // before gets a state with a one-second placeholder clip of that name.
        public AnimationState this[string name]
        {
            get
            {
                Sync();
                return State(name, null);
            }
        }

        public bool Play()
        {
            AnimationClip defaultClip = clip;
            if (ReferenceEquals(defaultClip, null))
            {
                return false;
            }
            return Play(defaultClip.name, defaultClip);
        }

        public bool Play(string animation)
        {
            return Play(animation, null);
        }

        // As Unity: other clips stop; a clip already playing goes on without rewinding.
        private bool Play(string name, AnimationClip withClip)
        {
            Sync();
            AnimationState target = State(name, withClip);
            foreach (AnimationState state in states.Values)
            {
                if (!ReferenceEquals(state, target))
                {
                    state.enabled = false;
                    state.time = 0f;
                }
            }
            if (!target.enabled)
            {
                target.enabled = true;
                target.time = 0f;
            }
            return true;
        }

        public void Stop()
        {
            Sync();
            foreach (AnimationState state in states.Values)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        // Applies the states' current times; with no poses here it only brings the states up to date.
        public void Sample()
        {
            Sync();
        }

        private AnimationState State(string name, AnimationClip withClip)
        {
            AnimationState state;
            if (!states.TryGetValue(name, out state))
            {
                AnimationClip stateClip = withClip;
                if (ReferenceEquals(stateClip, null))
                {
                    stateClip = new AnimationClip();
                    stateClip.name = name;
                }
                state = new AnimationState(name, stateClip);
                states[name] = state;
            }
            else if (!ReferenceEquals(withClip, null))
            {
                state.clip = withClip;
            }
            return state;
        }

        // Moves the playing states on by the game time since the last look (only while the component is
        // enabled on an active object); a state past its clip's end stops and rewinds (Unity's default wrap).
        private void Sync()
        {
            float now = Time.time;
            float delta = now - lastSync;
            lastSync = now;
            if (delta <= 0f || !enabled || gameObject == null || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (AnimationState state in states.Values)
            {
                if (!state.enabled)
                {
                    continue;
                }
                state.time += delta * state.speed;
                if (state.time >= state.length)
                {
                    state.enabled = false;
                    state.time = 0f;
                }
            }
        }
    }
}
