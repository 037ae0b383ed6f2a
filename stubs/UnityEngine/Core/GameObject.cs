// Stand-in for UnityEngine.GameObject: a named, taggable object in the scene tree that carries components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal string m_Tag = "Untagged";
        // Scene of a root object (children belong to their root's scene).
        internal int m_SceneHandle;
        // Root of a prefab asset (Resources.Load or a prefab placeholder): no object life of its own.
        internal bool m_IsAsset;
        // Built by the placeholder builder: GetComponent adds what the code asks for.
        internal bool m_IsPlaceholder;
        internal int m_PlaceholderDepth;

        public GameObject(string name) : this(name, (Type[])null) { }

        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            bool rect = false;
            if (components != null)
                foreach (Type t in components)
                    if (t == typeof(RectTransform))
                        rect = true;
            AttachTransform(rect ? new RectTransform() : new Transform());
            Lifecycle.RegisterNewRoot(this);
            if (components != null)
                foreach (Type t in components)
                    if (t != null && !typeof(Transform).IsAssignableFrom(t))
                        AddComponent(t);
        }

        // Bare object for the cloner and builders: no scene registration, no components but its transform.
        internal GameObject(Transform transform, string name)
        {
            m_Name = name;
            AttachTransform(transform);
        }

        internal void AttachTransform(Transform t)
        {
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Insert(0, t);
        }

        public Transform transform => m_Transform;

        public GameObject gameObject => this;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
                return;
            bool parentActive = ReferenceEquals(m_Transform.m_Parent, null) || m_Transform.m_Parent.m_GameObject.activeInHierarchy;
            m_ActiveSelf = value;
            if (!parentActive)
                return;
            if (value)
                Lifecycle.ActivateTree(this);
            else
                Lifecycle.DeactivateTree(this);
        }

        public string tag
        {
            get => m_Tag;
            // Any text is accepted here, and null or empty becomes Untagged, while Unity throws
            // for a tag that is not defined in its tag list.
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        /// <summary>
        /// This is a plain string comparison, so a tag that is not defined just gives false here,
        /// where Unity also logs an error.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;

        // ---- Components ----------------------------------------------------------------------

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => Lifecycle.AddComponent(this, componentType);

        Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            // Unity gives null when no component matches, but on a placeholder this stub adds one
            // through the placeholder builder instead.
            if (c == null && m_IsPlaceholder)
                c = Placeholders.AddAskedComponent(this, type);
            return c;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = (T)(object)FindComponent(typeof(T));
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t)
                    results.Add(t);
        }

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component c = FindInChildren(this, type, includeInactive);
            if (c == null && m_IsPlaceholder)
                c = Placeholders.AddAskedComponent(this, type);
            return c;
        }

        static Component FindInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return null;
            Component c = go.FindComponent(type);
            if (c != null)
                return c;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                c = FindInChildren(child.m_GameObject, type, includeInactive);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(this, includeInactive, c => { if (c is T t) results.Add(t); });
        }

        static void CollectInChildren(GameObject go, bool includeInactive, Action<Component> visit)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_Components.ToArray())
                if (!c.m_Destroyed)
                    visit(c);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                CollectInChildren(child.m_GameObject, includeInactive, visit);
        }

        // ---- Find ----------------------------------------------------------------------------

        public static GameObject Find(string name) => Lifecycle.FindGameObject(name);

        // ---- Messages ------------------------------------------------------------------------

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(this, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            bool received = Messages.Send(go, methodName, parameter);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                received |= Broadcast(child.m_GameObject, methodName, parameter);
            return received;
        }
    }
}
