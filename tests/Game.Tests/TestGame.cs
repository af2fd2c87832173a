using System.Collections;
using Server;
using UnityEngine;

/// <summary>
/// Starts the game as the engine does, against a server stand-in that knows the player.
/// </summary>
internal static class TestGame
{
    public const long Uid = 1001;
    public const long AllianceId = 77;
    public const long StartTime = 1700000000;

    public static GameServer Start(GameServer server = null, int strongholdLevel = 0, params Hashtable[] otherCities)
    {
        EngineLoop.Reset();
        ArrayList cities = new ArrayList { new Hashtable { { "uid", Uid }, { "stronghold_level", strongholdLevel } } };
        cities.AddRange(otherCities);
        if (server == null)
        {
            server = new GameServer();
        }
        server.startTime = StartTime;
        server.SetReply(Preloader.LoginAction, true, new Hashtable { { "uid", Uid } }, new Hashtable
        {
            { "user", new ArrayList { new Hashtable { { "uid", Uid }, { "alliance_id", AllianceId } } } },
            { "alliance", new ArrayList { new Hashtable { { "alliance_id", AllianceId }, { "name", "Lions" }, { "gift_points", 1500 } } } },
            { "city", cities },
        });
        GameEngine engine = new GameObject("GameEngine").AddComponent<GameEngine>();
        engine.server = server;
        EngineLoop.RunFrames(0.1f);
        return server;
    }

    /// <summary>
    /// The open screen of that type, found under the UI root.
    /// </summary>
    public static T Screen<T>()
    {
        return UI.UIManager.inst.ui2DCamera.transform.parent.gameObject.GetComponentInChildren<T>();
    }

    /// <summary>
    /// Registers a placeholder prefab for a screen or asset path.
    /// </summary>
    public static GameObject Prefab<T>(string path, params object[] hints)
    {
        System.Collections.Generic.Dictionary<string, System.Type> map = new System.Collections.Generic.Dictionary<string, System.Type>();
        for (int i = 0; i < hints.Length; i += 2)
        {
            map[(string)hints[i]] = (System.Type)hints[i + 1];
        }
        GameObject prefab = Placeholder.Build(typeof(T), map);
        Resources.Register(path, prefab);
        return prefab;
    }
}
