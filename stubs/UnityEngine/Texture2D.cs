// Stand-in for the Unity engine (stubs/UnityEngine): a blank texture (no pixels).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }
}
