// Stand-in for the Unity engine (stubs/UnityEngine): the base of textures.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
