// Stand-in for the Unity engine (stubs/UnityEngine): the base of every engine object; Destroy and Instantiate.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool dying;
        internal bool destroyed;

        public string name
        {
            get { return NameOwner.objectName; }
            set { NameOwner.objectName = value; }
        }

        internal virtual Object NameOwner
        {
            get { return this; }
        }

        public static void Destroy(Object obj)
        {
            if (obj == null || obj.dying)
            {
                return;
            }
            if (obj is GameObject)
            {
                ((GameObject)obj).DestroyTree();
            }
            else if (obj is Component)
            {
                ((Component)obj).DestroyAlone();
            }
            else
            {
                // A plain object is marked destroyed at once; Unity delays Destroy until after the
                // current update loop.
                obj.destroyed = true;
            }
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static Object Instantiate(Object original)
        {
            if (ReferenceEquals(original, null))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original.destroyed || original.dying)
            {
                throw new InvalidOperationException("The Object you want to instantiate has been destroyed.");
            }
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go == null && component == null)
            {
                // Such objects get a shallow memberwise copy, so reference fields are shared;
                // Unity copies their serialized data instead.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map;
            GameObject root = CloneTree(go ?? component.gameObject, out map);
            return go != null ? root : map[original];
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }

        // Copies the tree built as an asset (no messages), re-points references (arrays of them too), then makes it a scene object.
        private static GameObject CloneTree(GameObject original, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyNode(original, map, pairs);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            root.MakeSceneObject();
            root.Sync();
            return root;
        }

        private static GameObject CopyNode(GameObject original, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(original.name, true);
            copy.layer = original.layer;
            copy.SetActiveSilently(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            foreach (Component component in original.components)
            {
                if (component is Transform)
                {
                    map[component] = copy.transform;
                    continue;
                }
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(made);
                map[component] = made;
                pairs.Add(new KeyValuePair<Component, Component>(component, made));
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                GameObject child = CopyNode(original.transform.GetChild(i).gameObject, map, pairs);
                child.transform.SetParent(copy.transform);
            }
            return copy;
        }

        // Copies the serialized fields as the engine does (and the state behind a stand-in widget's property, which
        // the engine's widgets keep in serialized fields): references into the copied tree point at the copies,
        // serializable objects are copied in turn; the other fields keep what the new object starts with.
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (!IsSerialized(field) && !(t.Assembly == typeof(Object).Assembly && field.IsDefined(typeof(CompilerGeneratedAttribute), false)))
                    {
                        continue;
                    }
                    object value = field.GetValue(from);
                    Object target;
                    if (value is Object && map.TryGetValue((Object)value, out target))
                    {
                        value = target;
                    }
                    else if (value != null && IsSerializableClass(value.GetType()))
                    {
                        object copy = Activator.CreateInstance(value.GetType(), true);
                        CopyFields(value, copy, map);
                        value = copy;
                    }
                    else if (value is Object[])
                    {
                        Object[] items = (Object[])((Object[])value).Clone();
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (!ReferenceEquals(items[i], null) && map.TryGetValue(items[i], out target))
                            {
                                items[i] = target;
                            }
                        }
                        value = items;
                    }
                    // Lists and arrays other than Object[] are stored by reference, so the copy
                    // shares them with the original; Unity gives the copy its own.
                    field.SetValue(to, value);
                }
            }
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            return !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
                && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));
        }

        // A class of the game's own marked [Serializable]: the engine stores it inside the component.
        internal static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !typeof(Object).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly
                && type.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
