// Stand-in for the Unity engine (stubs/UnityEngine): the platform (set by the host) and the URLs opened.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        public static readonly List<string> openedURLs = new List<string>();

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
        }
    }
}
