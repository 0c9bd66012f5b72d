// Stand-in for UnityEngine.GameObject: a named, tagged node holding components; activation drives the lifecycle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;      // prefab / Resources asset: outside the scene, never gets lifecycle calls
        internal bool m_DontDestroy;  // survives Application.LoadLevel (set on roots)
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool withTransform)
        {
            m_Name = name ?? "";
            m_IsAsset = World.BuildingAssets;
            if (withTransform) World.AttachTransform(this, new Transform());
            World.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// Any string is accepted in this stub, and null becomes Untagged; Unity throws when the
        /// tag is not defined in its tag manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is stored in this stub; Unity accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// A plain string comparison in this stub, so an undefined tag just gives false; Unity logs
        /// an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) { return m_Tag == t; }

        public bool activeSelf { get { return m_ActiveSelf; } }
        internal bool ActiveInTree
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        public bool activeInHierarchy { get { return !m_Destroyed && !m_IsAsset && ActiveInTree; } }
        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            World.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return World.AddComponent(this, type); }

        // ---- queries ----
        static bool Matches(Component c, Type type) { return !c.m_Destroyed && type.IsInstanceOfType(c); }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (Matches(c, type)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public Component[] GetComponents(Type type) { return Collect<Component>(type, false, false).ToArray(); }
        public T[] GetComponents<T>() { return Collect<T>(typeof(T), false, false).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(Collect<T>(typeof(T), false, false)); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var l = Collect<Component>(type, true, includeInactive, firstOnly: true);
            return l.Count > 0 ? l[0] : null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return Collect<Component>(type, true, false).ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return Collect<Component>(type, true, includeInactive).ToArray(); }
        public T[] GetComponentsInChildren<T>() { return Collect<T>(typeof(T), true, false).ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(typeof(T), true, includeInactive).ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren<T>(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear(); results.AddRange(Collect<T>(typeof(T), true, includeInactive));
        }

        public Component GetComponentInParent(Type type)
        {
            var l = CollectParents<Component>(type, false, true);
            return l.Count > 0 ? l[0] : null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public T[] GetComponentsInParent<T>() { return CollectParents<T>(typeof(T), false, false).ToArray(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return CollectParents<T>(typeof(T), includeInactive, false).ToArray(); }

        List<T> Collect<T>(Type type, bool children, bool includeInactive, bool firstOnly = false)
        {
            var res = new List<T>();
            CollectInto(this, type, children, includeInactive, firstOnly, res);
            return res;
        }
        static void CollectInto<T>(GameObject go, Type type, bool children, bool includeInactive, bool firstOnly, List<T> res)
        {
            if (children && !includeInactive && !go.ActiveInTree) return;
            foreach (var c in go.m_Components)
            {
                if (!Matches(c, type)) continue;
                res.Add((T)(object)c);
                if (firstOnly) return;
            }
            if (!children) return;
            foreach (var ch in go.m_Transform.m_Children.ToArray())
            {
                CollectInto(ch.m_GameObject, type, true, includeInactive, firstOnly, res);
                if (firstOnly && res.Count > 0) return;
            }
        }
        List<T> CollectParents<T>(Type type, bool includeInactive, bool firstOnly)
        {
            var res = new List<T>();
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                var go = t.m_GameObject;
                if (!includeInactive && !go.ActiveInTree) continue;
                foreach (var c in go.m_Components)
                {
                    if (!Matches(c, type)) continue;
                    res.Add((T)(object)c);
                    if (firstOnly) return res;
                }
            }
            return res;
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool any = false;
            foreach (var c in m_Components.ToArray())
                if (!c.m_Destroyed && World.Send(c, methodName, value, true)) any = true;
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- scene lookups (active objects only) ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') >= 0)
            {
                var path = name.TrimStart('/');
                int i = path.IndexOf('/');
                string rootName = i < 0 ? path : path.Substring(0, i), rest = i < 0 ? "" : path.Substring(i + 1);
                foreach (var go in World.LiveObjects())
                {
                    if (go.m_Transform.m_Parent != null || go.m_Name != rootName || !go.activeInHierarchy) continue;
                    var t = rest.Length == 0 ? go.m_Transform : go.m_Transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in World.LiveObjects()) if (go.m_Name == name && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// An undefined tag just gives null in this stub, where Unity throws; the same holds for
        /// FindWithTag above, which calls this.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in World.LiveObjects()) if (go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        /// <summary>
        /// An undefined tag gives an empty array in this stub, while Unity throws for a tag that is
        /// not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var res = new List<GameObject>();
            foreach (var go in World.LiveObjects()) if (go.m_Tag == tag && go.activeInHierarchy) res.Add(go);
            return res.ToArray();
        }
    }
}
