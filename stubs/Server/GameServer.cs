// Stand-in for the game server: in-process, it answers each action with the reply the host
// registered for it, records every request, sends pushes when the host asks, and stamps replies
// with its clock (its start time plus the engine time that has passed). It keeps no game rules.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Server
{
    public class GameServer
    {
        public class Request
        {
            public string action;
            public Hashtable postData;
        }

        public long startTime;
        public Hashtable manifest = new Hashtable();
        public readonly List<Request> requests = new List<Request>();
        public event Action<string, object> onPush;

        private Dictionary<string, Hashtable> replies = new Dictionary<string, Hashtable>();

        public long Now
        {
            get { return startTime + (long)Time.time; }
        }

        /// <summary>
        /// Registers the reply for an action: ret, data and an optional payload of DB rows
        /// (table name to a list of rows).
        /// </summary>
        public void SetReply(string action, bool ret, object data, Hashtable payload = null)
        {
            replies[action] = new Hashtable { { "ret", ret }, { "data", data }, { "payload", payload } };
        }

        /// <summary>
        /// Records the request and answers it; an action with no registered reply fails.
        /// </summary>
        public Hashtable Handle(string action, Hashtable postData)
        {
            requests.Add(new Request { action = action, postData = postData });
            Hashtable reply;
            if (!replies.TryGetValue(action, out reply))
            {
                reply = new Hashtable { { "ret", false }, { "data", null }, { "payload", null } };
            }
            Hashtable stamped = (Hashtable)reply.Clone();
            stamped["time"] = Now;
            return stamped;
        }

        public void Push(string action, object data)
        {
            if (onPush != null)
            {
                onPush(action, data);
            }
        }
    }
}
