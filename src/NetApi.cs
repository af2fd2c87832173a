using System;
using System.Collections;
using Server;

/// <summary>
/// The client side of the connection: sends an action to the game server and holds the
/// Manifest the gateway gave at connect. A reply moves the server time first, then fills
/// DBManager from its payload, then calls back.
/// </summary>
public class NetApi
{
    public static NetApi inst = new NetApi();

    private GameServer server;

    public Hashtable Manifest { get; private set; }

    public void Connect(GameServer gameServer)
    {
        server = gameServer;
        Manifest = server.manifest;
        server.onPush += OnPush;
    }

    public void Disconnect()
    {
        if (server != null)
        {
            server.onPush -= OnPush;
            server = null;
        }
    }

    public void Send(string action, Hashtable postData, Action<bool, object> callback)
    {
        if (server == null)
        {
            D.error("NetApi: {0} sent before connect", action);
            return;
        }
        Hashtable reply = server.Handle(action, postData);
        NetServerTime.inst.SetServerTime((long)reply["time"]);
        Hashtable payload = reply["payload"] as Hashtable;
        if (payload != null)
        {
            DBManager.inst.UpdateDatas(payload);
        }
        if (callback != null)
        {
            callback((bool)reply["ret"], reply["data"]);
        }
    }

    private void OnPush(string action, object data)
    {
        MessageHub.inst.GetPortByAction(action).Dispatch(data);
    }
}
