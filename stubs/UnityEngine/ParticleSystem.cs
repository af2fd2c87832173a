// Stand-in for the Unity engine (stubs/UnityEngine): a particle system that only remembers it was played.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Clear()
        {
        }

        public void Play(bool withChildren)
        {
            isPlaying = true;
        }
    }
}
