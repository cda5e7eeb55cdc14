// Stand-in for Unity's UnityEngine.AudioSource and AudioClip (engine code, not available here): no sound, only whether and what is playing.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A blank placeholder clip (no sound file here) lasts one second.
        internal AudioClip()
        {
        }

        public float length
        {
            get { return 1f; }
        }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startTime;

        public AudioSource()
        {
        }

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        // Playing from Play until the clip's length has passed in game time (a looping source plays until Stop).
        // A source on an inactive object or disabled stops, as in Unity.
        public bool isPlaying
        {
            get
            {
                if (playing && (ReferenceEquals(clip, null) || !Running()))
                {
                    playing = false;
                }
                if (playing && !loop && Time.time - startTime >= clip.length)
                {
                    playing = false;
                }
                return playing;
            }
        }

        // Seconds into the clip.
        public float time
        {
            get
            {
                if (!isPlaying)
                {
                    return 0f;
                }
                float elapsed = Time.time - startTime;
                return clip.length > 0f ? elapsed % clip.length : 0f;
            }
            set
            {
                startTime = Time.time - value;
            }
        }

        public void Play()
        {
            if (ReferenceEquals(clip, null) || !Running())
            {
                playing = false;
                return;
            }
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }

        // A new source (also a copy made by Instantiate) starts silent.
        internal override void EngineAwake()
        {
            playing = false;
        }

        // As Unity: disabling the source or its object stops the sound.
        internal override void EngineOnDisable()
        {
            playing = false;
        }

        private bool Running()
        {
            return enabled && gameObject != null && gameObject.activeInHierarchy;
        }
    }
}
