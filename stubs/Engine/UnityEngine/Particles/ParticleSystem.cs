// Stand-in for UnityEngine.ParticleSystem and ParticleCollisionEvent (Unity engine): play/stop state and the emission switch; no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] internal bool emissionEnabled = true;
        bool _playing;
        public bool isPlaying => _playing;
        public bool isStopped => !_playing;
        public EmissionModule emission => new EmissionModule(this);

        ParticleSystem[] Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        // As in Unity, a system on an inactive object does not start.
        public void Play(bool withChildren = true) { foreach (var p in Tree(withChildren)) if (p.gameObject.activeInHierarchy) p._playing = true; }
        public void Stop(bool withChildren = true) { foreach (var p in Tree(withChildren)) p._playing = false; }
        public void Clear(bool withChildren = true) { }

        void OnDisable() => _playing = false;

        public struct EmissionModule
        {
            readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) { _system = system; }
            public bool enabled { get => _system.emissionEnabled; set => _system.emissionEnabled = value; }
        }
    }

    public struct ParticleCollisionEvent { }
}
