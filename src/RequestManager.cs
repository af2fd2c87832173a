using System;
using System.Collections;

/// <summary>
/// Sends a request by action name, through the same port as MessageHub.
/// </summary>
public class RequestManager
{
    public static RequestManager inst = new RequestManager();

    public void SendRequest(string action, Hashtable postData, Action<bool, object> callback, bool blockScreen)
    {
        MessageHub.inst.GetPortByAction(action).SendRequest(postData, callback, blockScreen);
    }
}
