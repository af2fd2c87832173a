// Stand-in for the Unity engine (stubs/UnityEngine): the project's layer names.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only these fixed names resolve; Unity takes layer names from the project's settings.
    /// </summary>
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "NGUI", 8 },
            { "Overlay", 9 }
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}
