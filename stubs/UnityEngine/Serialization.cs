// Stand-in for the Unity engine (UnityEngine): Unity's serialization rules as the stand-in needs them:
// Instantiate's deep copy (Cloner), the loader defaults for unset fields (Wiring) and JSON field filling (JsonFields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Ser
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        internal static bool IsProjectType(Type t) => t.Assembly != EngineAssembly;
        static bool IsEngineBase(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject);

        /// <summary>Instance fields of t and its bases down to the engine base classes (declaring type first: most derived).</summary>
        internal static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields)) yield return f;
        }
        /// <summary>Unity's rule: public or [SerializeField], not static/readonly/const/[NonSerialized], of a serializable type.
        /// Fields declared by the stand-ins are all treated as serialized (they hold the engine's native state).</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!IsProjectType(f.DeclaringType)) return true;
            if (f.IsInitOnly) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }
        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !IsCollection(t.GetElementType()) && IsSerializableType(t.GetElementType());
            if (IsList(t)) { var e = t.GetGenericArguments()[0]; return !IsCollection(e) && IsSerializableType(e); }
            // Any struct except Nullable counts as serializable here, whether or not it has
            // [Serializable]. Unity serializes its own built-in structs but skips a custom struct
            // that lacks that attribute.
            if (t.IsValueType) return !t.IsGenericType || t.GetGenericTypeDefinition() != typeof(Nullable<>);
            return IsSerializableClass(t);
        }
        internal static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && t != typeof(string) && !t.IsArray && !IsList(t) && t.IsDefined(typeof(SerializableAttribute), false);
        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsCollection(Type t) => t.IsArray || IsList(t);
        internal static object CreateRaw(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
        internal static IList NewList(Type listType, int capacity) => (IList)Activator.CreateInstance(listType, capacity);
        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
    }

    /// <summary>Object.Instantiate: copies the GameObject tree and each component's serialized fields; references to objects
    /// inside the copied tree point into the copy, others (assets, outside objects) are shared; [Serializable] class
    /// instances, arrays and lists are copied. Awake/OnEnable of the copy run after the copy is complete.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Ser.CreateRaw(original.GetType());
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            int savedTemplate = StandInPlayer.buildingTemplate;
            StandInPlayer.buildingTemplate = 0;
            StandInPlayer.BeginBuild();
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                foreach (var kv in map.ToList())
                    if (kv.Key is Component src && !(src is Transform)) CopyFields(src, kv.Value, map, 0);
                root.name = srcGo.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldStays);
                if (pos.HasValue) root.transform.position = pos.Value;
                if (rot.HasValue) root.transform.rotation = rot.Value;
                if (srcGo.isTemplate) Wiring.WireTree(root, true);
                StandInPlayer.RefreshTree(root);
            }
            finally { StandInPlayer.buildingTemplate = savedTemplate; StandInPlayer.EndBuild(); }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.m_active = src.m_active;
            map[src] = g; map[src.transform] = g.transform;
            CopyTransform(src.transform, g.transform);
            foreach (var c in src.components.ToList())
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Ser.CreateRaw(c.GetType());
                copy.gameObject = g;
                g.components.Add(copy);
                if (c is Behaviour b) { ((Behaviour)copy).m_enabled = b.m_enabled; StandInPlayer.Register((Behaviour)copy); }
                map[c] = copy;
            }
            foreach (var child in src.transform.children.ToList())
            {
                var cg = CloneTree(child.gameObject, map);
                cg.m_transform.m_parent = g.m_transform;
                g.m_transform.children.Add(cg.m_transform);
            }
            return g;
        }
        static void CopyTransform(Transform s, Transform d)
        {
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
            if (s is RectTransform rs && d is RectTransform rd)
                foreach (var f in typeof(RectTransform).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    f.SetValue(rd, f.GetValue(rs));
        }
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            if (JsonFields.ExplicitNulls.TryGetValue(src, out var nulls)) JsonFields.ExplicitNulls.AddOrUpdate(dst, new HashSet<string>(nulls));
            foreach (var f in Ser.AllFields(src.GetType()))
                if (Ser.IsSerialized(f)) f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth));
        }
        static object CloneValue(object v, Type ft, Dictionary<object, object> map, int depth)
        {
            // A struct value is returned as it is, so the Object references, arrays and lists
            // inside it are neither remapped into the copy nor copied. Unity's Instantiate remaps
            // references to the copied tree wherever they are serialized, nested structs included.
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (depth > 10) return null;
            if (v is Array a)
            {
                var et = a.GetType().GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), et, map, depth + 1), i);
                return na;
            }
            var vt = v.GetType();
            if (Ser.IsList(vt))
            {
                var src = (IList)v; var nl = Ser.NewList(vt, src.Count); var et = Ser.ElementType(vt);
                foreach (var e in src) nl.Add(CloneValue(e, et, map, depth + 1));
                return nl;
            }
            if (Ser.IsSerializableClass(vt))
            {
                var copy = Ser.CreateRaw(vt);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }
    }

    /// <summary>What Unity's loader would give a serialized field the scene/prefab left unset: "" for strings, empty arrays
    /// and lists, a new [Serializable] instance, and for object references: a GameObject, Transform or UI/TMPro/CanvasGroup
    /// field gets a blank placeholder of its own, a child of the object that holds the field (live when it is); other
    /// types get the scene's own object of that type or a blank placeholder made once per scene and type.</summary>
    internal static class Wiring
    {
        internal static readonly Dictionary<Type, Object> placeholders = new Dictionary<Type, Object>();

        internal static void WireTree(GameObject root) => WireTree(root, true);
        internal static void WireTree(GameObject root, bool objectRefs)
        {
            if (Object.IsNull(root)) return;
            StandInPlayer.BeginBuild();
            try
            {
                foreach (var g in root.Tree(true).ToList())
                    foreach (var c in g.components.ToList())
                        if (Ser.IsProjectType(c.GetType())) WireObject(c, 0, objectRefs);
            }
            finally { StandInPlayer.EndBuild(); }
        }

        internal static void WireObject(object obj, int depth, bool objectRefs, GameObject holder = null)
        {
            holder ??= (obj as Component)?.gameObject;
            foreach (var f in Ser.AllFields(obj.GetType()))
            {
                if (!Ser.IsProjectType(f.DeclaringType) || !Ser.IsSerialized(f)) continue;
                var v = f.GetValue(obj);
                if (v == null || v is Object o && Object.IsNull(o))
                {
                    if (JsonFields.ExplicitNulls.TryGetValue(obj, out var nulls) && nulls.Contains(f.Name)) continue;
                    var nv = DefaultFor(f, depth, objectRefs, holder);
                    if (nv != null) f.SetValue(obj, nv);
                }
                else if (depth < 6 && Ser.IsSerializableClass(v.GetType()) && Ser.IsProjectType(v.GetType())) WireObject(v, depth + 1, objectRefs, holder);
            }
        }

        static object DefaultFor(FieldInfo f, int depth, bool objectRefs, GameObject holder)
        {
            var ft = f.FieldType;
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (Ser.IsList(ft)) return Ser.NewList(ft, 0);
            // Unity leaves an unset object reference null. Here, when objectRefs is true, the
            // field gets a placeholder of its own, a live object of that type found in the scene,
            // or a shared blank one, so code that tests the field for null finds an object.
            if (typeof(Object).IsAssignableFrom(ft)) return !objectRefs ? null : OwnPlaceholder(ft) ? FieldPlaceholder(ft, f.Name, holder) : Placeholder(ft, depth);
            if (depth < 6 && Ser.IsSerializableClass(ft))
            {
                var inst = Ser.CreateRaw(ft);
                WireObject(inst, depth + 1, objectRefs, holder);
                return inst;
            }
            return null;
        }

        static bool OwnPlaceholder(Type ft) => ft == typeof(GameObject) || typeof(Transform).IsAssignableFrom(ft)
            || !ft.IsAbstract && typeof(Component).IsAssignableFrom(ft) && (ft.Namespace == "UnityEngine.UI" || ft.Namespace == "TMPro" || ft == typeof(CanvasGroup));

        /// <summary>A blank object of its own for one field, under the object that holds the field.</summary>
        static Object FieldPlaceholder(Type ft, string field, GameObject holder)
        {
            var go = NewLive(field + " (placeholder)");
            if (holder != null) go.transform.SetParent(holder.transform, false);
            if (ft == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(ft)) return ft.IsInstanceOfType(go.transform) ? go.transform : null;
            return go.AddComponent(ft);
        }

        static Object Placeholder(Type ft, int depth)
        {
            if (placeholders.TryGetValue(ft, out var p) && !Object.IsNull(p)) return p;
            if (typeof(Component).IsAssignableFrom(ft))
            {
                // A scene cannot reference objects kept from an earlier scene (DontDestroyOnLoad).
                var found = StandInPlayer.LiveObjects(ft, true).FirstOrDefault(o => !((Component)o).gameObject.transform.root.gameObject.dontDestroyOnLoad);
                // Unity never fills a reference with an object found in the scene; this takes the
                // first live one of the type that is not kept across scene loads.
                if (found != null) return found;
                if (ft.IsAbstract) return null;
                var go = NewLive(ft.Name + " (placeholder)");
                var c = go.AddComponent(ft);
                placeholders[ft] = c;
                if (Ser.IsProjectType(ft) && depth < 6) WireObject(c, depth + 1, true);
                return c;
            }
            if (ft.IsAbstract || ft == typeof(Object)) return null;
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(ft))
            {
                asset = (Object)Ser.CreateRaw(ft);
                placeholders[ft] = asset;
                if (depth < 6) WireObject(asset, depth + 1, true);
                StandInPlayer.CallMessage(asset, "Awake");
                StandInPlayer.CallMessage(asset, "OnEnable");
            }
            else placeholders[ft] = asset = (Object)Ser.CreateRaw(ft);
            asset.name = ft.Name + " (placeholder)";
            return asset;
        }
        static GameObject NewLive(string name)
        {
            int saved = StandInPlayer.buildingTemplate; StandInPlayer.buildingTemplate = 0;
            try { return new GameObject(name); } finally { StandInPlayer.buildingTemplate = saved; }
        }
    }

    /// <summary>Fills fields (or settable properties, for the stand-ins' own types) from a JSON object, as the Resources formats say.</summary>
    internal static class JsonFields
    {
        /// <summary>Reference fields that the data sets to null on purpose (None in the inspector): wiring leaves them null.</summary>
        internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<string>> ExplicitNulls = new();

        internal static void Populate(object target, JObject jo, Func<string, Type, Object> resolveRef, int depth = 0)
        {
            var type = target.GetType();
            foreach (var prop in jo.Properties())
            {
                if (prop.Name.StartsWith("$")) continue;
                var f = Ser.AllFields(type).FirstOrDefault(x => x.Name == prop.Name && !x.IsStatic);
                if (f != null && prop.Value.Type == JTokenType.Null) ExplicitNulls.GetOrCreateValue(target).Add(f.Name);
                if (f != null) { f.SetValue(target, Convert(prop.Value, f.FieldType, resolveRef, depth)); continue; }
                var p = type.GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(prop.Value, p.PropertyType, resolveRef, depth)); continue; }
                Debug.LogWarning("Resources: " + type.Name + " has no field '" + prop.Name + "'");
            }
        }

        internal static object Convert(JToken tok, Type ft, Func<string, Type, Object> resolveRef, int depth)
        {
            if (tok == null || tok.Type == JTokenType.Null) return ft.IsValueType ? Activator.CreateInstance(ft) : null;
            if (typeof(Object).IsAssignableFrom(ft)) return tok.Type == JTokenType.String ? resolveRef((string)tok, ft) : null;
            if (ft.IsArray || Ser.IsList(ft))
            {
                var et = Ser.ElementType(ft);
                var items = tok is JArray ja ? ja.ToList() : new List<JToken> { tok };
                if (ft.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(Convert(items[i], et, resolveRef, depth + 1), i);
                    return arr;
                }
                var list = Ser.NewList(ft, items.Count);
                foreach (var it in items) list.Add(Convert(it, et, resolveRef, depth + 1));
                return list;
            }
            if (ft.IsEnum)
                return tok.Type == JTokenType.String ? Enum.Parse(ft, ((string)tok).Replace("|", ","), true) : Enum.ToObject(ft, tok.ToObject<long>());
            if (tok is JObject jo && Ser.IsSerializableClass(ft) && depth < 20)
            {
                var t = ft;
                if (jo["$type"] != null) t = TypeByName((string)jo["$type"]) ?? ft;
                var inst = Ser.CreateRaw(t);
                Populate(inst, jo, resolveRef, depth + 1);
                return inst;
            }
            try { return tok.ToObject(ft); }
            catch (Exception)
            {
                foreach (var m in ft.GetMethods(BindingFlags.Static | BindingFlags.Public).Where(m => m.Name == "op_Implicit" && m.ReturnType == ft))
                {
                    var pt = m.GetParameters()[0].ParameterType;
                    if (pt == ft) continue;
                    try { return m.Invoke(null, new[] { tok.ToObject(pt) }); } catch (Exception) { }
                }
                throw;
            }
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        /// <summary>A type by full or simple name, searched in every loaded assembly (project types first).</summary>
        internal static Type TypeByName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (typeCache.TryGetValue(name, out var t)) return t;
            var asms = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == Ser.EngineAssembly ? 1 : 0).ToList();
            t = asms.Select(a => a.GetType(name, false)).FirstOrDefault(x => x != null);
            if (t == null)
            {
                // An object type of any assembly wins over a same-named type of an unrelated library (e.g. the test runner's).
                var all = asms.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                    .Where(x => x.Name == name).ToList();
                t = all.FirstOrDefault(x => typeof(Object).IsAssignableFrom(x)) ?? all.FirstOrDefault();
            }
            return typeCache[name] = t;
        }
    }
}
