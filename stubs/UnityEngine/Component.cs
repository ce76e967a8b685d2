// Stand-in for Unity's engine (UnityEngine.dll): Component, Behaviour and MonoBehaviour, with
// coroutines, Invoke and SendMessage.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Forwards each component query, its name and tag, and SendMessage to the owning GameObject in
    /// m_GameObject, which GameObject.AddComponent sets, so those members throw if they are used
    /// before that assignment. Behaviour passes enable changes to Runtime only while its object is
    /// active in the hierarchy. MonoBehaviour hands coroutines and Invoke calls to Runtime, and
    /// refuses a coroutine with a logged error while the object is inactive.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            m_GameObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_GameObject != null && m_GameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        Runtime.ActivateComponent(this);
                    }
                    else
                    {
                        Runtime.DisableComponent(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Live;
        [NonSerialized] internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Runtime.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Runtime.StopCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Runtime.StopCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Runtime.StopAllCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Runtime.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Runtime.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Runtime.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Runtime.CancelInvoke(this, methodName);
        }

    }
}
