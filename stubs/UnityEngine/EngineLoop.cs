// Stand-in for the Unity engine (stubs/UnityEngine): the host's handle to run frames and reset the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();

        public static void RunFrames(float seconds, float frameSeconds = 0.1f)
        {
            if (frameSeconds <= 0f)
            {
                throw new ArgumentOutOfRangeException("frameSeconds");
            }
            int frames = (int)Math.Round((double)seconds / frameSeconds);
            if (seconds > 0f && frames < 1)
            {
                frames = 1;
            }
            for (int i = 0; i < frames; i++)
            {
                Time.Advance(frameSeconds);
                RunFrame();
            }
        }

        public static void Reset()
        {
            sceneObjects.RemoveAll(go => go.destroyed);
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (ReferenceEquals(go.transform.parent, null))
                {
                    Object.Destroy(go);
                }
            }
            sceneObjects.Clear();
            Time.Reset();
            PlayerPrefs.DeleteAll();
            Resources.Clear();
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.openedURLs.Clear();
        }

        /// <summary>
        /// Each frame sends only Start and Update; a Unity frame also runs FixedUpdate, LateUpdate
        /// and coroutines.
        /// </summary>
        private static void RunFrame()
        {
            sceneObjects.RemoveAll(go => go.destroyed);
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in sceneObjects)
            {
                if (go.IsLive)
                {
                    foreach (Component component in go.components)
                    {
                        MonoBehaviour behaviour = component as MonoBehaviour;
                        if (behaviour != null && behaviour.Running)
                        {
                            behaviours.Add(behaviour);
                        }
                    }
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.Running)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.Running)
                {
                    behaviour.Send("Update");
                }
            }
        }
    }
}
