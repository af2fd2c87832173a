using Server;
using UI;
using UnityEngine;

/// <summary>
/// The start, as the engine runs it: Awake makes the managers, Start connects to the game
/// server the host points it at and runs the Preloader; then the game is up.
/// </summary>
public class GameEngine : MonoBehaviour
{
    public GameServer server;

    public static bool IsAvailable { get; private set; }

    private void Awake()
    {
        IsAvailable = false;
        ConfigManager.inst = new ConfigManager();
        DBManager.inst = new DBManager();
        MessageHub.inst = new MessageHub();
        NetServerTime.inst = new NetServerTime();
        PlayerData.inst = new PlayerData();
        NetApi.inst = new NetApi();
        UIManager.inst = new UIManager();
        ActivityManager.Intance = new ActivityManager();
    }

    private void Start()
    {
        NetApi.inst.Connect(server);
        Preloader.Start(() => IsAvailable = true);
    }

    private void OnDestroy()
    {
        IsAvailable = false;
        NetApi.inst.Disconnect();
    }
}
