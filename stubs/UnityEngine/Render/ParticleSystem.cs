// Stand-in for Unity's UnityEngine.ParticleSystem (engine code, not available here): no particles, only whether the system plays.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool playing;

        public ParticleSystem()
        {
        }

        // Plays from Play until Stop (Unity's default system loops), and only on an active object.
        public bool isPlaying
        {
            get { return playing && gameObject != null && gameObject.activeInHierarchy; }
        }

        // A new system (also a copy made by Instantiate) starts stopped.
        internal override void EngineAwake()
        {
            playing = false;
        }

        // As Unity: acts on the child systems as well.
        public void Play()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
            {
                system.playing = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system.playing = false;
            }
        }
    }
}
