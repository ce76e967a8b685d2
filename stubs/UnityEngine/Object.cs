// Stand-in for Unity's engine (UnityEngine.dll): UnityEngine.Object, with Unity's null semantics
// (a destroyed object equals null), deferred Destroy, Instantiate as a deep copy, DontDestroyOnLoad.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("UnityPlayer")]
[assembly: InternalsVisibleTo("GameTests")]
[assembly: InternalsVisibleTo("AppLovin")]

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        [NonSerialized] readonly int m_InstanceID = --s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        string m_Name = string.Empty;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID()
        {
            return m_InstanceID;
        }

        internal static bool IsAlive(Object o)
        {
            return (object)o != null && !o.m_Destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !IsAlive(this);
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Runtime.Destroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Runtime.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go)
            {
                return;
            }
            // A kept child leaves its parent for the scene root when the parent is unloaded.
            go.m_DontDestroy = true;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        /// <summary>
        /// The order argument is dropped and no order property is kept, unlike Unity, where the
        /// attribute holds the order and scripts run by it.
        /// </summary>
        public DefaultExecutionOrder(int order) { }
    }
}
