// Stand-in for the Unity engine (stubs/UnityEngine): position, scale and the parent/child hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform parent)
        {
            Transform target = parent ? parent : null;
            if (ReferenceEquals(target, parentTransform))
            {
                return;
            }
            for (Transform t = target; !ReferenceEquals(t, null); t = t.parentTransform)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("A Transform cannot be its own ancestor.");
                    return;
                }
            }
            // localPosition and localScale stay as they were, so the world position follows the
            // new parent; Unity's SetParent keeps the world position by default.
            Detach();
            parentTransform = target;
            if (!ReferenceEquals(target, null))
            {
                target.children.Add(this);
            }
            gameObject.Sync();
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string name)
        {
            foreach (Transform child in children)
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            return null;
        }

        internal void Detach()
        {
            if (!ReferenceEquals(parentTransform, null))
            {
                parentTransform.children.RemoveAll(c => ReferenceEquals(c, this));
                parentTransform = null;
            }
        }
    }
}
