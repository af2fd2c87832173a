// Stand-in for the Unity engine (stubs/UnityEngine): builds a blank placeholder prefab asset for a component type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Placeholder
    {
        private const int MaxDepth = 6;

        public static GameObject Build(Type componentType, IDictionary<string, Type> hints = null)
        {
            return Build(componentType, hints, 0);
        }

        private static GameObject Build(Type componentType, IDictionary<string, Type> hints, int depth)
        {
            GameObject go = new GameObject(componentType.Name, true);
            if (componentType == typeof(Transform))
            {
                return go;
            }
            // Unlike a Unity prefab, whose fields keep what the editor assigned, each serialized
            // GameObject or component field gets a fresh blank child here. Fields are filled down
            // to depth MaxDepth (6).
            Component component = go.AddComponent(componentType);
            if (depth < MaxDepth)
            {
                Fill(component, componentType, go, hints, depth);
            }
            return go;
        }

        // Fills the serialized fields of a component, or of a serializable object it holds, with blank children of go.
        private static void Fill(object target, Type type, GameObject go, IDictionary<string, Type> hints, int depth)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    if (!Object.IsSerialized(field))
                    {
                        continue;
                    }
                    Type hint = null;
                    if (hints != null)
                    {
                        hints.TryGetValue(field.Name, out hint);
                    }
                    Type fieldType = field.FieldType;
                    GameObject child;
                    object value;
                    if (fieldType == typeof(GameObject))
                    {
                        child = hint != null ? Build(hint, hints, depth + 1) : new GameObject(field.Name, true);
                        child.SetActiveSilently(hint == null);
                        value = child;
                    }
                    else if (typeof(Component).IsAssignableFrom(fieldType))
                    {
                        // A hint is used only if the field can hold it; an abstract type leaves
                        // the field unset.
                        Type built = hint != null && fieldType.IsAssignableFrom(hint) ? hint : fieldType;
                        if (built.IsAbstract)
                        {
                            continue;
                        }
                        child = Build(built, hints, depth + 1);
                        value = child.GetComponent(fieldType);
                    }
                    else if (Object.IsSerializableClass(fieldType))
                    {
                        value = field.GetValue(target) ?? Activator.CreateInstance(fieldType, true);
                        Fill(value, fieldType, go, hints, depth);
                        field.SetValue(target, value);
                        continue;
                    }
                    else
                    {
                        continue;
                    }
                    child.name = field.Name;
                    child.transform.SetParent(go.transform);
                    field.SetValue(target, value);
                }
            }
        }
    }
}
