// Stand-in for the Unity engine (stubs/UnityEngine): assets registered by the host, or text files under Resources/.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".bytes" };
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> textCache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Find(path);
        }

        /// <summary>
        /// Does nothing here; Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object asset)
        {
        }

        public static void Register(string path, Object asset)
        {
            registered[path] = asset;
        }

        internal static void Clear()
        {
            registered.Clear();
            textCache.Clear();
        }

        private static Object Find(string path)
        {
            Object asset;
            if (path == null)
            {
                return null;
            }
            if (registered.TryGetValue(path, out asset) || textCache.TryGetValue(path, out asset))
            {
                return asset;
            }
            foreach (string extension in textExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file))
                {
                    asset = new TextAsset(File.ReadAllText(file));
                    asset.name = Path.GetFileName(path);
                    textCache[path] = asset;
                    return asset;
                }
            }
            return null;
        }
    }
}
