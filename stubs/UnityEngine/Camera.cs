// Stand-in for the Unity engine (stubs/UnityEngine): a camera (nothing is rendered).
namespace UnityEngine
{
    public class Camera : Component
    {
    }
}
