// Stand-in for the Unity engine (stubs/UnityEngine): a component attached to a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            // A component with no GameObject gives a null transform in this stub; in Unity every
            // component belongs to a GameObject.
            get { return ReferenceEquals(go, null) ? null : go.transform; }
        }

        internal override Object NameOwner
        {
            get { return ReferenceEquals(go, null) ? this : go; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        internal void DestroyAlone()
        {
            if (this is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject.");
                return;
            }
            dying = true;
            MonoBehaviour behaviour = this as MonoBehaviour;
            if (behaviour != null)
            {
                behaviour.Sync();
                if (behaviour.awoken)
                {
                    behaviour.Send("OnDestroy");
                }
            }
            destroyed = true;
            if (!ReferenceEquals(go, null))
            {
                go.components.RemoveAll(c => ReferenceEquals(c, this));
            }
        }
    }
}
