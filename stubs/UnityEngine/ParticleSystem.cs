// Stand-in for the Unity engine (stubs/UnityEngine): a particle system; nothing is drawn, it keeps whether it plays.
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
