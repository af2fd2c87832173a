using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the start: the logo stage, then the login; the game is up once the player is set from
/// the login reply. A stage that reports its end twice moves it on once.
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
        if (!(current is LogoState))
        {
            return;
        }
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
