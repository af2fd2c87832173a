// Stand-in for the engine's log (UnityEngine.Debug): errors go to the standard error stream.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
