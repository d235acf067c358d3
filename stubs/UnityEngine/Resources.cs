// Stand-in for the Unity engine (UnityEngine): Resources, reading the Resources folder (BELVIRIA_RESOURCES, default src/Resources):
// text files as TextAsset, <path>.json as a ScriptableObject, <path>.prefab.json as a prefab; anything else a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> cache = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<GameObject> blankPrefabs = new HashSet<GameObject>();
        static readonly string[] textExts = { ".txt", ".xml", ".json", ".csv", ".bytes", ".html", ".htm", ".yaml" };
        static string root;

        internal static void ClearCache() { cache.Clear(); blankPrefabs.Clear(); root = null; }

        /// <summary>BELVIRIA_RESOURCES, else the first src/Resources (or Resources) found walking up from the current
        /// directory, then from the app's base directory.</summary>
        public static string RootFolder
        {
            get
            {
                if (root != null) return root;
                var env = Environment.GetEnvironmentVariable("BELVIRIA_RESOURCES");
                if (!string.IsNullOrEmpty(env)) return root = Path.GetFullPath(env);
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                        foreach (var cand in new[] { Path.Combine(d.FullName, "src", "Resources"), Path.Combine(d.FullName, "Resources") })
                            if (Directory.Exists(cand)) return root = cand;
                return root = Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
            }
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            path = Normalize(path);
            if (cache.TryGetValue(path, out var list))
            {
                list.RemoveAll(o => Object.IsNull(o));
                var hit = list.FirstOrDefault(o => type.IsInstanceOfType(o));
                if (hit != null) return hit;
                var go = list.OfType<GameObject>().FirstOrDefault();
                if (go != null && WantsGameObject(type)) return Pick(go, type);
            }
            return LoadNew(path, type);
        }
        /// <summary>
        /// Loads at once and is complete before it returns; Unity's LoadAsync loads in the
        /// background and finishes on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_asset = Load(path, type) };
            r.Complete();
            return r;
        }
        /// <summary>
        /// Does nothing in this stub, so the asset stays in the cache and a later Load returns the
        /// same instance; Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Frees nothing and is complete on return, unlike Unity, where the operation runs
        /// asynchronously and unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static Object[] FindObjectsOfTypeAll(Type type)
            => StandInPlayer.LiveObjects(type, true).Concat(cache.Values.SelectMany(l => l).Where(o => !Object.IsNull(o) && type.IsInstanceOfType(o))).Distinct().ToArray();

        // ---------- loading ----------
        static string Normalize(string p) => (p ?? "").Replace('\\', '/').Trim().Trim('/');
        static string StripExt(string p) { var e = Path.GetExtension(p); return e.Length > 0 ? p.Substring(0, p.Length - e.Length) : p; }
        static string LastSegment(string p) { int i = p.LastIndexOf('/'); return i >= 0 ? p.Substring(i + 1) : p; }
        static bool WantsGameObject(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
        static void Remember(string path, Object o) { if (!cache.TryGetValue(path, out var l)) cache[path] = l = new List<Object>(); if (!l.Contains(o)) l.Add(o); }

        /// <summary>A file or folder under the Resources root, matching names case-insensitively as Unity does.</summary>
        static string FindEntry(string rel, bool directory)
        {
            var cur = RootFolder;
            if (!Directory.Exists(cur)) return null;
            var parts = rel.Split('/', StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                bool last = i == parts.Length - 1;
                var entries = last && !directory ? Directory.GetFiles(cur) : Directory.GetDirectories(cur);
                var next = entries.FirstOrDefault(e => Path.GetFileName(e) == parts[i]) ?? entries.FirstOrDefault(e => string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase));
                if (next == null) return null;
                cur = next;
            }
            return parts.Length == 0 && !directory ? null : cur;
        }
        static string FindFile(string relWithExt) => FindEntry(relWithExt, false);
        /// <summary>Any file named path.* that is not JSON/prefab (an image, a sound...).</summary>
        static string FindOther(string path)
        {
            var dir = FindEntry(path.Contains('/') ? path.Substring(0, path.LastIndexOf('/')) : "", true) ?? (path.Contains('/') ? null : RootFolder);
            if (dir == null || !Directory.Exists(dir)) return null;
            var name = LastSegment(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(StripExt(Path.GetFileName(f)), name, StringComparison.OrdinalIgnoreCase));
        }

        static Object LoadNew(string path, Type type)
        {
            bool any = type == typeof(Object);
            if (any || WantsGameObject(type))
            {
                var pf = FindFile(path + ".prefab.json");
                if (pf != null) return Pick(Prefabs.Build(path, pf), type);
            }
            var json = FindFile(path + ".json");
            if (json != null && (typeof(ScriptableObject).IsAssignableFrom(type) || any && JObject.Parse(File.ReadAllText(json))["$type"] != null))
                return LoadScriptableObject(path, json, type);
            if (any || typeof(TextAsset).IsAssignableFrom(type))
                foreach (var ext in textExts)
                {
                    var f = FindFile(path + ext);
                    if (f == null) continue;
                    var bytes = File.ReadAllBytes(f);
                    var ta = new TextAsset(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF')) { name = LastSegment(path) };
                    Remember(path, ta);
                    return ta;
                }
            // When no file matches, a request for a GameObject or a concrete component gets a
            // blank template made here. Unity's Resources.Load returns null for a path that has no
            // asset.
            if (WantsGameObject(type))
            {
                if (type != typeof(GameObject) && type.IsAbstract) return null;
                var go = Prefabs.Blank(LastSegment(path));
                blankPrefabs.Add(go);
                Remember(path, go);
                return Pick(go, type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || typeof(TextAsset).IsAssignableFrom(type) || type.IsAbstract) return null;
            if (any)
            {
                var other = FindOther(path);
                if (other == null) return null;
                var ext = Path.GetExtension(other).ToLowerInvariant();
                type = ext == ".wav" || ext == ".ogg" || ext == ".mp3" || ext == ".aif" ? typeof(AudioClip) : ext == ".mat" ? typeof(Material) : typeof(Texture2D);
            }
            // A requested concrete type not handled above gets a new empty instance even when no
            // file exists, where Unity returns null. When the type is Object, the file FindOther
            // finds is not read: its extension only picks whether an empty AudioClip, Material or
            // Texture2D is made.
            var asset = (Object)Ser.CreateRaw(type);
            asset.name = LastSegment(path);
            Remember(path, asset);
            return asset;
        }

        static Object Pick(GameObject go, Type type)
        {
            if (go == null) return null;
            Remember(LastKeyFor(go), go);
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            var c = go.GetComponent(type);
            if (c == null && blankPrefabs.Contains(go) && !type.IsAbstract)
            {
                StandInPlayer.buildingTemplate++;
                try { c = go.AddComponent(type); Wiring.WireTree(go, false); } finally { StandInPlayer.buildingTemplate--; }
            }
            return c;
        }
        static string LastKeyFor(GameObject go) => cache.FirstOrDefault(kv => kv.Value.Contains(go)).Key ?? "";

        static Object LoadScriptableObject(string path, string file, Type type)
        {
            var jo = JObject.Parse(File.ReadAllText(file));
            var t = type;
            var named = JsonFields.TypeByName((string)jo["$type"]);
            if (named != null && type.IsAssignableFrom(named)) t = named;
            if (t.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
            var so = (ScriptableObject)Ser.CreateRaw(t);
            so.name = LastSegment(path);
            Remember(path, so);
            JsonFields.Populate(so, jo, (p, ft) => Load(p, ft));
            Wiring.WireObject(so, 0, true);
            StandInPlayer.CallMessage(so, "Awake");
            StandInPlayer.CallMessage(so, "OnEnable");
            return so;
        }

        internal static void RememberPrefab(string path, GameObject go) => Remember(path, go);
    }

    /// <summary>Prefab files: {"name", "active", "tag", "layer", "components":[{"type","enabled","fields":{...}}], "children":[...]}.
    /// The result is a hidden template (no messages, not in any scene); Instantiate makes live copies.</summary>
    internal static class Prefabs
    {
        internal static GameObject Blank(string name)
        {
            StandInPlayer.buildingTemplate++;
            try { return new GameObject(name); } finally { StandInPlayer.buildingTemplate--; }
        }

        internal static GameObject Build(string path, string file)
        {
            var jo = JObject.Parse(File.ReadAllText(file));
            var pending = new List<(Component c, JObject fields)>();
            StandInPlayer.buildingTemplate++;
            StandInPlayer.BeginBuild();
            try
            {
                var root = Node(jo, null, pending, path.Contains('/') ? path.Substring(path.LastIndexOf('/') + 1) : path);
                Resources.RememberPrefab(path, root);
                foreach (var (c, fields) in pending)
                    JsonFields.Populate(c, fields, (s, t) => s.StartsWith("#") ? Internal(root, s, t) : Resources.Load(s, t));
                Wiring.WireTree(root, false);
                return root;
            }
            finally { StandInPlayer.buildingTemplate--; StandInPlayer.EndBuild(); }
        }

        static GameObject Node(JObject n, Transform parent, List<(Component, JObject)> pending, string defaultName)
        {
            var g = new GameObject((string)n["name"] ?? defaultName);
            g.m_active = (bool?)n["active"] ?? true;
            if (n["tag"] != null) g.tag = (string)n["tag"];
            if (n["layer"] != null) g.layer = (int)n["layer"];
            if (parent != null) { g.m_transform.m_parent = parent; parent.children.Add(g.m_transform); }
            if (n["components"] is JArray comps)
                foreach (JObject c in comps)
                {
                    var typeName = (string)c["type"];
                    var t = JsonFields.TypeByName(typeName);
                    if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) { Debug.LogWarning("Prefab " + g.name + ": unknown component type " + typeName); continue; }
                    var comp = typeof(Transform).IsAssignableFrom(t) ? g.transform : g.GetComponent(t) != null && t.IsDefined(typeof(DisallowMultipleComponent), true) ? g.GetComponent(t) : g.AddComponent(t);
                    if (comp is Behaviour b && c["enabled"] != null) b.m_enabled = (bool)c["enabled"];
                    if (c["fields"] is JObject fields) pending.Add((comp, fields));
                }
            if (n["children"] is JArray children)
                foreach (JObject ch in children) Node(ch, g.m_transform, pending, "GameObject");
            return g;
        }

        /// <summary>"#" = the root, "#A/B" = a GameObject inside the prefab, "#A/B:TypeName" = a component on it.</summary>
        static Object Internal(GameObject root, string reference, Type fieldType)
        {
            var s = reference.Substring(1);
            string typeName = null;
            int colon = s.LastIndexOf(':');
            if (colon >= 0) { typeName = s.Substring(colon + 1); s = s.Substring(0, colon); }
            var t = s.Length == 0 ? root.transform : root.transform.Find(s);
            if (t == null) { Debug.LogWarning("Prefab " + root.name + ": no child " + reference); return null; }
            if (typeName != null) { var ct = JsonFields.TypeByName(typeName); return ct != null ? t.gameObject.GetComponent(ct) : null; }
            if (fieldType == typeof(GameObject) || fieldType == typeof(Object)) return t.gameObject;
            return t.gameObject.GetComponent(fieldType);
        }
    }
}
