// Stand-in for the Unity engine (stubs/UnityEngine): a particle system; nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Clear()
        {
        }

        public void Play(bool withChildren)
        {
        }
    }
}
