// Stand-in for Unity's engine (UnityEngine.dll): GameObject, with its components, activation,
// Find by name or path, and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Builds each object with its Transform or RectTransform as the first entry of m_Components,
    /// and registers every non-asset object with Runtime as a root. activeInHierarchy is derived by
    /// walking the parent chain. SetActive calls Runtime only when that derived state actually
    /// flips, and AddComponent activates a new component only while the state holds. Component
    /// lookups skip entries flagged m_Destroyed, and the children searches prune any subtree whose
    /// own activeSelf is false unless includeInactive is set. Find walks Runtime's roots
    /// depth-first by name, or follows a slash path through Transform.Find.
    /// </summary>
    public sealed class GameObject : Object
    {
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_IsAsset;
        [NonSerialized] internal bool m_DontDestroy;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool isAsset, bool rect = false)
        {
            this.name = name;
            m_IsAsset = isAsset;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!isAsset)
            {
                Runtime.AddRoot(this);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_Destroyed || !m_ActiveSelf)
                {
                    return false;
                }
                Transform p = m_Transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now)
            {
                Runtime.Activate(this);
            }
            else if (was && !now)
            {
                Runtime.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (!m_IsAsset)
            {
                Runtime.Register(c);
                if (activeInHierarchy)
                {
                    Runtime.ActivateComponent(c);
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.m_ActiveSelf)
            {
                return;
            }
            foreach (Component c in go.m_Components)
            {
                if (!c.m_Destroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Collect(child.gameObject, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!Runtime.SendMessage(this, methodName, value))
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>Finds an active object by name, or by path "a/b" from a root.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Runtime.Roots())
            {
                GameObject found = parts.Length == 1 ? FindByName(root, name) : FindByPath(root, parts);
                if (found)
                {
                    return found;
                }
            }
            return null;
        }

        static GameObject FindByName(GameObject go, string name)
        {
            if (!go.m_ActiveSelf)
            {
                return null;
            }
            if (go.name == name)
            {
                return go;
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindByName(child.gameObject, name);
                if (found)
                {
                    return found;
                }
            }
            return null;
        }

        static GameObject FindByPath(GameObject root, string[] parts)
        {
            if (root.name != parts[0])
            {
                return null;
            }
            Transform t = root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
            return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }
    }
}
