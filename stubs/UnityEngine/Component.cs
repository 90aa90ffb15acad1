// Stand-in for the Unity engine (UnityEngine.Component and Behaviour): a part of a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_pGameObject;

        public GameObject gameObject { get { return m_pGameObject; } }
        public Transform transform { get { return m_pGameObject?.transform; } }
        public override string name { get { return m_pGameObject?.name ?? ""; } set { if (m_pGameObject != null) m_pGameObject.name = value; } }
        public string tag { get { return m_pGameObject.tag; } set { m_pGameObject.tag = value; } }
        public bool CompareTag(string t) { return m_pGameObject.CompareTag(t); }

        public Component GetComponent(Type type) { return m_pGameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_pGameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return m_pGameObject.GetComponent(type); }
        public Component[] GetComponents(Type type) { return m_pGameObject.GetComponents(type); }
        public T[] GetComponents<T>() { return m_pGameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type t, bool includeInactive = false) { return m_pGameObject.GetComponentInChildren(t, includeInactive); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_pGameObject.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return m_pGameObject.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_pGameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component GetComponentInParent(Type t) { return m_pGameObject.GetComponentInParent(t); }
        public T GetComponentInParent<T>() { return m_pGameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_pGameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { m_pGameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_pGameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_pGameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { m_pGameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { m_pGameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_pGameObject.BroadcastMessage(methodName, parameter, options); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool m_bAwoken, m_bStarted, m_bEnabledCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }
}
