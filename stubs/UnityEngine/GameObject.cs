// Stand-in for the Unity engine (UnityEngine): GameObject (components, tag, layer, SetActive with OnEnable/OnDisable, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true;
        internal bool isTemplate;          // a prefab loaded from Resources: hidden, no messages
        internal bool dontDestroyOnLoad;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isTemplate = StandInPlayer.buildingTemplate > 0;
            // Every object gets a RectTransform here. Unity gives a new GameObject a plain
            // Transform.
            m_transform = new RectTransform();
            m_transform.gameObject = this;
            this.components.Add(m_transform);
            StandInPlayer.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && !isTemplate && !destroyed && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);
        /// <summary>Active ignoring the prefab-template flag (for GetComponentsInChildren on a prefab).</summary>
        internal bool activeInTree => m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInTree);

        public void SetActive(bool value)
        {
            if (m_active == value || destroyed) return;
            m_active = value;
            StandInPlayer.RefreshTree(this);
        }

        public Component AddComponent(Type type)
        {
            if (destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(type)) return m_transform;
            // Only the first type of each RequireComponent is read and added. Unity also adds the
            // attribute's second and third required types.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && !rc.m_Type0.IsAbstract && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b) StandInPlayer.Register(b);
            StandInPlayer.RefreshComponent(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) { foreach (var c in components) if (!IsNull(c) && type.IsInstanceOfType(c)) return c; return null; }
        public T GetComponent<T>() { foreach (var c in components) if (!IsNull(c) && c is T t) return t; return default; }
        public T[] GetComponents<T>() => components.Where(c => !IsNull(c)).OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var list = new List<T>();
            for (var t = m_transform; t != null; t = t.m_parent)
                if (includeInactive || t.gameObject.activeInTree) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>This object and its descendants, depth first (inactive ones skipped unless includeInactive).</summary>
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInTree) yield break;
            yield return this;
            foreach (var child in m_transform.children.ToArray())
                foreach (var g in child.gameObject.Tree(includeInactive)) yield return g;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string first = name.TrimStart('/').Split('/')[0];
            foreach (var g in StandInPlayer.SceneObjects())
            {
                if (!g.activeInHierarchy || g.m_transform.m_parent != null && name.StartsWith("/")) continue;
                if (name.Contains('/'))
                {
                    if (g.name != first) continue;
                    var t = g.m_transform.Find(name.TrimStart('/').Substring(first.Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else if (g.name == name) return g;
            }
            return null;
        }
    }
}
