using System.Collections.Generic;

/// <summary>
/// One port per action: requests for that action and pushes of that event go through it.
/// </summary>
public class MessageHub
{
    public static MessageHub inst = new MessageHub();

    private Dictionary<string, MessageHub_Port> ports = new Dictionary<string, MessageHub_Port>();

    public MessageHub_Port GetPortByAction(string action)
    {
        MessageHub_Port port;
        if (!ports.TryGetValue(action, out port))
        {
            port = new MessageHub_Port(action);
            ports.Add(action, port);
        }
        return port;
    }
}
