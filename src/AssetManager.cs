/*
 * Keeps one shared cache of assets loaded from Resources, keyed by path. Load returns the cached
 * object while it is still alive and otherwise loads and caches it, and UnLoadAsset drops the
 * entry and releases the asset.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets by path from Resources and keeps them until unloaded.
/// </summary>
public class AssetManager
{
    private static AssetManager _instance;

    private Dictionary<string, Object> loaded = new Dictionary<string, Object>();

    public static AssetManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AssetManager();
            }
            return _instance;
        }
    }

    public Object Load(string path, object type = null)
    {
        Object asset;
        // A cached entry that compares equal to null, as a destroyed Unity object does, is loaded
        // again instead of being returned.
        if (!loaded.TryGetValue(path, out asset) || asset == null)
        {
            asset = Resources.Load(path);
            if (asset == null)
            {
                // A failed load is not cached, so the next call for the same path tries Resources
                // again.
                D.error("AssetManager: no asset at {0}", path);
                return null;
            }
            loaded[path] = asset;
        }
        return asset;
    }

    public void UnLoadAsset(string path)
    {
        Object asset;
        if (loaded.TryGetValue(path, out asset))
        {
            // The entry is removed before the asset is released, so a later Load for that path
            // reloads it.
            loaded.Remove(path);
            Resources.UnloadAsset(asset);
        }
    }
}
