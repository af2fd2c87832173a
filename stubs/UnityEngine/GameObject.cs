// Stand-in for the Unity engine (stubs/UnityEngine): a GameObject with its Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        private readonly Transform ownTransform;
        private bool selfActive = true;

        public GameObject(string name) : this(name, false)
        {
        }

        // A prefab asset (asset = true) is outside the scene: it gets no messages and no frames.
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            ownTransform = new Transform();
            Attach(ownTransform);
            if (!asset)
            {
                EngineLoop.sceneObjects.Add(this);
            }
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return selfActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = ownTransform.parent;
                return selfActive && !destroyed && (ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy);
            }
        }

        // Live: a scene object, active in hierarchy, not being destroyed. Its behaviours are enabled.
        internal bool IsLive
        {
            get { return !asset && !dying && activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (destroyed)
            {
                // Unity throws MissingReferenceException here; this stub throws
                // InvalidOperationException.
                throw new InvalidOperationException("The GameObject " + name + " has been destroyed but you are still trying to access it.");
            }
            if (selfActive == value)
            {
                return;
            }
            selfActive = value;
            Sync();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                behaviour.Sync();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = Collect<T>(false, true);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Collect<T>(includeInactive, false);
        }

        private T[] Collect<T>(bool includeInactive, bool firstOnly)
        {
            List<T> found = new List<T>();
            Stack<GameObject> pending = new Stack<GameObject>();
            pending.Push(this);
            while (pending.Count > 0 && !(firstOnly && found.Count > 0))
            {
                GameObject go = pending.Pop();
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.components)
                {
                    if (component is T)
                    {
                        found.Add((T)(object)component);
                    }
                }
                for (int i = go.transform.childCount - 1; i >= 0; i--)
                {
                    pending.Push(go.transform.GetChild(i).gameObject);
                }
            }
            return found.ToArray();
        }

        internal void Attach(Component component)
        {
            component.go = this;
            components.Add(component);
        }

        internal void SetActiveSilently(bool value)
        {
            selfActive = value;
        }

        // Sends Awake/OnEnable or OnDisable to every behaviour of this subtree whose state changed.
        internal void Sync()
        {
            foreach (Component component in components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour != null)
                {
                    behaviour.Sync();
                }
            }
            foreach (GameObject child in Children())
            {
                child.Sync();
            }
        }

        internal List<GameObject> Children()
        {
            List<GameObject> children = new List<GameObject>();
            for (int i = 0; i < ownTransform.childCount; i++)
            {
                children.Add(ownTransform.GetChild(i).gameObject);
            }
            return children;
        }

        internal void MakeSceneObject()
        {
            asset = false;
            EngineLoop.sceneObjects.Add(this);
            foreach (GameObject child in Children())
            {
                child.MakeSceneObject();
            }
        }

        internal void DestroyTree()
        {
            List<GameObject> tree = new List<GameObject>();
            AddTree(tree);
            foreach (GameObject go in tree)
            {
                go.dying = true;
                foreach (Component component in go.components)
                {
                    component.dying = true;
                }
            }
            Sync();
            foreach (GameObject go in tree)
            {
                foreach (Component component in go.components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null && behaviour.awoken)
                    {
                        behaviour.Send("OnDestroy");
                    }
                }
            }
            ownTransform.Detach();
            foreach (GameObject go in tree)
            {
                go.destroyed = true;
                foreach (Component component in go.components)
                {
                    component.destroyed = true;
                }
            }
        }

        private void AddTree(List<GameObject> tree)
        {
            tree.Add(this);
            foreach (GameObject child in Children())
            {
                child.AddTree(tree);
            }
        }
    }
}
