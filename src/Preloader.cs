using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the start: the logo stage, the config tables, then the login; the game is up once the
/// player is set from the login reply.
/// </summary>
public static class Preloader
{
    public const string LoginAction = "Player:login";

    public static readonly List<string> stagesRun = new List<string>();

    private static LoadBaseState current;
    private static Action onLoaded;

    public static void Start(Action loaded)
    {
        stagesRun.Clear();
        onLoaded = loaded;
        current = new LogoState();
        current.Run();
    }

    public static void OnLogoFinish()
    {
        stagesRun.Add(current.Key);
        current = new LoadConfigState();
        current.Run();
    }

    public static void OnConfigLoaded()
    {
        stagesRun.Add(current.Key);
        current = null;
        MessageHub.inst.GetPortByAction(LoginAction).SendLoader(null, OnLogin);
    }

    private static void OnLogin(bool ret, object data)
    {
        Hashtable player = data as Hashtable;
        if (!ret || player == null)
        {
            D.error("Preloader: login failed");
            return;
        }
        DB.DatabaseTools.UpdateData(player, "uid", ref PlayerData.inst.uid);
        stagesRun.Add("Login");
        if (onLoaded != null)
        {
            onLoaded();
        }
    }
}
