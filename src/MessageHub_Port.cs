/*
 * Binds one action name to the network layer. Both send methods pass the request to
 * NetApi.inst.Send under that name. Pushes for the action reach every handler registered through
 * AddEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sends an action's requests through NetApi and hands the action's pushes to its handlers.
/// </summary>
public class MessageHub_Port
{
    private string action;
    private List<Action<object>> handlers = new List<Action<object>>();

    public MessageHub_Port(string action)
    {
        this.action = action;
    }

    public void SendRequest(Hashtable postData, Action<bool, object> callback, bool blockScreen = true)
    {
        NetApi.inst.Send(action, postData, callback);
    }

    public void SendLoader(Hashtable postData, Action<bool, object> callback, bool a = true, bool b = false)
    {
        NetApi.inst.Send(action, postData, callback);
    }

    public void AddEvent(Action<object> handler)
    {
        handlers.Add(handler);
    }

    public void RemoveEvent(Action<object> handler)
    {
        handlers.Remove(handler);
    }

    public void Dispatch(object data)
    {
        // Iterates over a copy, so a handler may add or remove handlers while running; those
        // changes take effect on the next dispatch. A handler added twice runs twice, and each
        // RemoveEvent drops one copy.
        foreach (Action<object> handler in handlers.ToArray())
        {
            handler(data);
        }
    }
}
