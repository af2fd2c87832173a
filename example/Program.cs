// The start: does the engine's part and the player's, and no more. It points the game at a
// game-server stand-in with replies for a small sample, runs GameEngine until the game is up, runs
// a few frames, opens the alliance gifts screen, taps one row's Open, and prints what happened.
using System;
using System.Collections;
using System.Collections.Generic;
using Server;
using UI;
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

        // The server is assigned before any frame is run, so the engine already has it on its
        // first frame.
        GameEngine engine = new GameObject("GameEngine").AddComponent<GameEngine>();
        engine.server = server;
        // Each pass runs 0.1 seconds of frames. The 100-frame cap ends the loop even if the game
        // never comes up, and then the printout shows IsAvailable as False.
        while (!GameEngine.IsAvailable && Time.frameCount < 100)
        {
            EngineLoop.RunFrames(0.1f);
        }
        // The frame count is taken before the extra second on the next line, so the printed count
        // covers start-up only.
        int upFrame = Time.frameCount;
        EngineLoop.RunFrames(1f);

        Console.WriteLine("Stages run: " + string.Join(", ", Preloader.stagesRun));
        Console.WriteLine("Game up: " + GameEngine.IsAvailable + " after " + upFrame + " frame(s)");
        Console.WriteLine("Player " + PlayerData.inst.uid + " of alliance " + PlayerData.inst.allianceData.allianceName);
        Console.WriteLine("Server time: " + NetServerTime.inst.ServerTimestamp);

        // PrintRequests comes last so its list also holds the gift requests the dialog sends.
        ShowAllianceGifts(server);
        PrintRequests(server);
    }

    private static void ShowAllianceGifts(GameServer server)
    {
        // Expiry times are set relative to the current server time. Gift 11 ends in 3600 seconds
        // and gift 12 in 7200, while gift 13 ended 60 seconds ago.
        long now = NetServerTime.inst.ServerTimestamp;
        server.SetReply("Gift:getAllianceGift", true, null, new Hashtable
        {
            { "alliance_gift", new ArrayList
                {
                    new Hashtable { { "gift_id", 11 }, { "type_id", 1 }, { "expire", now + 3600 } },
                    new Hashtable { { "gift_id", 12 }, { "type_id", 2 }, { "expire", now + 7200 } },
                    new Hashtable { { "gift_id", 13 }, { "type_id", 1 }, { "expire", now - 60 } },
                } },
            { "user_alliance_gift", new ArrayList
                {
                    new Hashtable { { "gift_id", 11 }, { "status", 1 } },
                    new Hashtable { { "gift_id", 12 }, { "status", 2 }, { "reward_count", 2 }, { "reward_id", 3001 } },
                    new Hashtable { { "gift_id", 13 }, { "status", 3 }, { "reward_count", 1 }, { "reward_id", 3002 } },
                } },
        });
        // The reply to Open reports gift 11 with status 2 and a reward of 5 of item 3001, the same
        // shape as gift 12's row in the list above.
        server.SetReply("Gift:openAllianceGift", true, null, new Hashtable
        {
            { "user_alliance_gift", new ArrayList { new Hashtable { { "gift_id", 11 }, { "status", 2 }, { "reward_count", 5 }, { "reward_id", 3001 } } } },
        });
        // The dictionary pairs the field name mGiftItemPrefab with AllianceGiftItem, the type used
        // for the dialog's rows.
        GameObject prefab = Placeholder.Build(typeof(AllianceGiftsDlg), new Dictionary<string, Type> { { "mGiftItemPrefab", typeof(AllianceGiftItem) } });
        Resources.Register(UIManager.PrefabRoot + "Alliance/AllianceGiftsDlg", prefab);

        UIManager.inst.OpenDlg("Alliance/AllianceGiftsDlg", null, true, true, true);
        // The dialog is looked up under the parent of the 2D UI camera, which is where the opened
        // dialog is expected to sit.
        AllianceGiftsDlg dialog = UIManager.inst.ui2DCamera.transform.parent.gameObject.GetComponentInChildren<AllianceGiftsDlg>();
        // Three seconds of frames give the dialog time to request the gift list and fill its rows
        // before the first printout.
        EngineLoop.RunFrames(3f);
        Console.WriteLine();
        Console.WriteLine("Alliance gifts, after 3 seconds:");
        PrintGifts(dialog);
        // Open is called directly on the first row's component, as a button tap would.
        dialog.GetComponentInChildren<AllianceGiftItem>().OnOpenBtnPressed();
        Console.WriteLine("After tapping Open on the first row:");
        PrintGifts(dialog);
    }

    private static void PrintGifts(AllianceGiftsDlg dialog)
    {
        Console.WriteLine("  " + dialog.mGiftLevelLabel.text + " (bar " + dialog.mGiftLevelBar.fillAmount + ")");
        foreach (AllianceGiftItem row in dialog.GetComponentsInChildren<AllianceGiftItem>())
        {
            // Each row prints its title and description, then marks which of its Open and Clear
            // buttons are active.
            Console.WriteLine("  " + row.mGiftTitle.text + " | " + row.mDescription.text
                + (row.mOpenBtn.activeSelf ? " [Open]" : "") + (row.mClearBtn.activeSelf ? " [Clear]" : ""));
        }
        Console.WriteLine("  Clear All shown: " + dialog.mClearAllBtn.activeSelf);
    }

    private static void PrintRequests(GameServer server)
    {
        Console.WriteLine("Requests sent:");
        foreach (GameServer.Request request in server.requests)
        {
            string post = "";
            if (request.postData != null)
            {
                // Hashtable order is not fixed, so the key=value pairs may print in any order.
                foreach (DictionaryEntry entry in request.postData)
                {
                    post += " " + entry.Key + "=" + entry.Value;
                }
            }
            Console.WriteLine("  " + request.action + post);
        }
    }
}
