// The start: does the engine's part and no more. It points the game at a game-server stand-in
// with replies for a small sample, runs GameEngine until the game is up, runs a few frames, and
// prints what happened.
using System;
using System.Collections;
using Server;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameServer server = new GameServer { startTime = 1700000000 };
        server.SetReply(Preloader.LoginAction, true, new Hashtable { { "uid", 1001L } }, new Hashtable
        {
            { "user", new ArrayList { new Hashtable { { "uid", 1001L }, { "alliance_id", 77L } } } },
            { "alliance", new ArrayList { new Hashtable { { "alliance_id", 77L }, { "name", "Lions" }, { "gift_points", 1500L } } } },
        });

        GameEngine engine = new GameObject("GameEngine").AddComponent<GameEngine>();
        engine.server = server;
        while (!GameEngine.IsAvailable && Time.frameCount < 100)
        {
            EngineLoop.RunFrames(0.1f);
        }
        int upFrame = Time.frameCount;
        EngineLoop.RunFrames(1f);

        Console.WriteLine("Stages run: " + string.Join(", ", Preloader.stagesRun));
        Console.WriteLine("Game up: " + GameEngine.IsAvailable + " after " + upFrame + " frame(s)");
        Console.WriteLine("Player " + PlayerData.inst.uid + " of alliance " + PlayerData.inst.allianceData.allianceName);
        Console.WriteLine("Server time: " + NetServerTime.inst.ServerTimestamp);
        PrintRequests(server);
    }

    private static void PrintRequests(GameServer server)
    {
        Console.WriteLine("Requests sent:");
        foreach (GameServer.Request request in server.requests)
        {
            string post = "";
            if (request.postData != null)
            {
                foreach (DictionaryEntry entry in request.postData)
                {
                    post += " " + entry.Key + "=" + entry.Value;
                }
            }
            Console.WriteLine("  " + request.action + post);
        }
    }
}
