// Stand-in for the Unity engine (stubs/UnityEngine): marks a non-public field as serialized.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
