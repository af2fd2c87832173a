// Stand-in for the Unity engine (stubs/UnityEngine): a texture of a given size (no pixels).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }

        public int height { get; private set; }
    }
}
