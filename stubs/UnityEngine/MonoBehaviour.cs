// Stand-in for the Unity engine (stubs/UnityEngine): a script component that gets Unity's messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken;
        internal bool enabledNow;
        internal bool started;

        // True while the behaviour is enabled on a live object: it gets Start and Update.
        internal bool Running
        {
            get { return enabledNow && !dying && !destroyed; }
        }

        internal void Sync()
        {
            bool live = !dying && !destroyed && !ReferenceEquals(go, null) && go.IsLive;
            if (live && !enabledNow)
            {
                if (!awoken)
                {
                    awoken = true;
                    Send("Awake");
                    if (dying || destroyed || !go.IsLive)
                    {
                        return;
                    }
                }
                enabledNow = true;
                Send("OnEnable");
            }
            else if (!live && enabledNow)
            {
                enabledNow = false;
                Send("OnDisable");
            }
        }

        internal void Send(string message)
        {
            MethodInfo method = FindMessage(GetType(), message);
            if (method != null)
            {
                // An exception thrown by the message reaches the caller unwrapped; Unity logs
                // exceptions from messages and goes on.
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            MethodInfo method;
            if (messages.TryGetValue((type, message), out method))
            {
                return method;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
            }
            messages[(type, message)] = method;
            return method;
        }
    }
}
