// Stand-in for the Unity engine (stubs/UnityEngine): the platforms the game asks about.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer,
        Android
    }
}
