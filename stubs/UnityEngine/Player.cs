// Stand-in for the Unity engine (UnityEngine): the player loop (StandInPlayer, not Unity API), message dispatch, coroutines, Invoke, scenes, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The frame loop the host and the tests drive. Game time advances only with Step.</summary>
    public static class StandInPlayer
    {
        // ---------- public API ----------
        /// <summary>The step Run uses (seconds of unscaled time per frame).</summary>
        public static float FixedStep { get; set; } = 1f / 60f;
        public static bool QuitRequested { get; internal set; }
        /// <summary>Exceptions thrown by game callbacks (logged to stderr and kept here; cleared by Reset).</summary>
        public static readonly List<Exception> LoggedExceptions = new List<Exception>();
        public static string ActiveScene { get; private set; } = "";

        public static void RegisterScene(string name, Action build) { builders[name] = build; }
        /// <summary>Loads a scene now: destroys every root not marked DontDestroyOnLoad, runs the registered builder with
        /// messages held back, wires the new objects (Wiring.WireTree), then runs Awake/OnEnable. Start runs on the next Step.</summary>
        public static void LoadScene(string name) => DoLoadScene(name);
        public static void Step(float dt) => Frame(dt);
        public static void Run(float seconds)
        {
            double end = unscaledTime + seconds - 1e-6;
            do Frame(FixedStep); while (unscaledTime < end && !QuitRequested);
        }
        /// <summary>Steps until cond() is true (checked before each frame) or maxSeconds have passed; returns cond().</summary>
        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            double end = unscaledTime + maxSeconds - 1e-6;
            while (unscaledTime < end && !QuitRequested) { if (cond()) return true; Frame(FixedStep); }
            return cond();
        }
        public static void SetTouches(params Touch[] t) { touches = t ?? new Touch[0]; }

        /// <summary>Back to a blank player: every object and asset dropped (no messages), time 0, Random seeded from the clock (as each start in Unity),
        /// PlayerPrefs re-read from Application.persistentDataPath (BELVIRIA_DATA_PATH). Registered scenes stay.</summary>
        public static void Reset()
        {
            foreach (var g in allObjects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            allObjects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); pendingRefresh.Clear();
            suspend = 0; buildingTemplate = 0; pendingScene = null; pendingOp = null; ActiveScene = "";
            Resources.ClearCache(); Wiring.placeholders.Clear();
            frameCount = 0; time = unscaledTime = 0; deltaTime = 0f; timeScale = 1f;
            QuitRequested = false; LoggedExceptions.Clear();
            touches = new Touch[0];
            Random.InitState(Environment.TickCount);
            PlayerPrefs.Reload();
            var r = OnReset; if (r != null) Guard(r);
        }

        // ---------- for the other stand-ins ----------
        /// <summary>Raised once per frame after Update, invokes and coroutines, before LateUpdate (DOTween/Spine stand-ins tick here).</summary>
        internal static event Action OnFrame;
        /// <summary>Raised by Reset so other stand-ins can clear their own state.</summary>
        internal static event Action OnReset;
        /// <summary>Holds back Awake/OnEnable while building objects by hand; End runs them (nests).</summary>
        internal static void BeginBuild() => suspend++;
        internal static void EndBuild() => Resume();

        // ---------- state ----------
        internal static int frameCount;
        internal static double time, unscaledTime;
        internal static float deltaTime, timeScale = 1f;
        internal static int buildingTemplate;
        internal static int suspend;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<GameObject> allObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        static readonly List<GameObject> pendingRefresh = new List<GameObject>();
        static string pendingScene; static AsyncOperation pendingOp;
        internal static Touch[] touches = new Touch[0];

        internal static void Register(GameObject g) { if (!g.isTemplate) allObjects.Add(g); }
        internal static void Register(Behaviour b) { if (b is MonoBehaviour mb && !b.gameObject.isTemplate) behaviours.Add(mb); }
        internal static IEnumerable<GameObject> SceneObjects() => allObjects.Where(g => !g.destroyed).ToList();
        /// <summary>Live (non-template) objects assignable to type; active only unless includeInactive.</summary>
        internal static IEnumerable<Object> LiveObjects(Type type, bool includeInactive)
        {
            foreach (var g in SceneObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled)) yield return c;
            }
        }

        // ---------- messages ----------
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methodCache.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.ContainsGenericParameters);
                if (m != null) break;
            }
            return methodCache[(type, name, argc)] = m;
        }
        internal static bool HasMessage(object target, string name) => FindMethod(target.GetType(), name, 0) != null;
        internal static object CallMessage(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args?.Length ?? 0);
            if (m == null) return null;
            try { return m.Invoke(target, args != null && args.Length > 0 ? args : null); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (Exception e) { LogException(e); }
            return null;
        }
        internal static void Guard(Action a) { try { a(); } catch (Exception e) { LogException(e); } }
        internal static void LogException(Exception e) { LoggedExceptions.Add(e); Console.Error.WriteLine(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace); }

        // ---------- lifecycle ----------
        internal static void RefreshTree(GameObject go)
        {
            if (suspend > 0) { pendingRefresh.Add(go); return; }
            foreach (var g in go.Tree(true).ToList())
                foreach (var c in g.components.ToArray()) RefreshComponent(c);
        }
        internal static void RefreshComponent(Component c)
        {
            if (c is Animator a) { if (suspend > 0) pendingRefresh.Add(a.m_gameObject); else a.Refresh(); return; }
            if (!(c is MonoBehaviour mb) || mb.destroyed || mb.m_gameObject == null || mb.m_gameObject.isTemplate) return;
            if (suspend > 0) { pendingRefresh.Add(mb.m_gameObject); return; }
            var go = mb.m_gameObject;
            if (go.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake");
                if (mb.destroyed) return;
            }
            bool run = mb.awoken && go.activeInHierarchy && mb.m_enabled;
            if (run != mb.running) { mb.running = run; CallMessage(mb, run ? "OnEnable" : "OnDisable"); }
            if (!go.activeInHierarchy) StopCoroutines(mb, x => true);
        }
        static void Resume()
        {
            if (suspend > 0) suspend--;
            if (suspend > 0) return;
            while (pendingRefresh.Count > 0)
            {
                var list = pendingRefresh.Distinct().ToList(); pendingRefresh.Clear();
                foreach (var g in list) if (!g.destroyed) RefreshTree(g);
            }
        }

        // ---------- destroy ----------
        internal static void ScheduleDestroy(Object o, float t) => pendingDestroy.Add((o, time + t));
        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject g)
            {
                var tree = g.Tree(true).ToList();
                foreach (var x in tree) foreach (var mb in x.components.OfType<MonoBehaviour>().ToList())
                        if (mb.running && !mb.destroyed) { mb.running = false; CallMessage(mb, "OnDisable"); }
                foreach (var x in tree) foreach (var mb in x.components.OfType<MonoBehaviour>().ToList())
                        if (mb.awoken && !mb.destroyed) CallMessage(mb, "OnDestroy");
                foreach (var x in tree)
                {
                    foreach (var c in x.components) { if (c is MonoBehaviour mb) Forget(mb); c.destroyed = true; }
                    x.destroyed = true;
                }
                g.m_transform.m_parent?.children.Remove(g.m_transform);
                g.m_transform.m_parent = null;
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.running) { mb.running = false; CallMessage(mb, "OnDisable"); }
                    if (mb.awoken) CallMessage(mb, "OnDestroy");
                    Forget(mb);
                }
                c.destroyed = true;
                c.m_gameObject?.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void Forget(MonoBehaviour mb) { mb.running = false; StopCoroutines(mb, x => true); invokes.RemoveAll(i => i.owner == mb); }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.destroyed || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner && !c.done && match(c)) c.done = true;
        }
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); if (co.stack.Count == 0) { co.done = true; return; } continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y; co.waitFrame = frameCount;
                if (y is WaitForSeconds ws) co.waitUntil = time + ws.m_Seconds;
                return;
            }
        }
        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return time >= co.waitUntil - 1e-9 && frameCount > co.waitFrame;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return frameCount > co.waitFrame;
            }
        }
        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.m_gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---------- Invoke ----------
        sealed class Pending { public MonoBehaviour owner; public string method; public double at; public int frame; }
        static readonly List<Pending> invokes = new List<Pending>();
        internal static void AddInvoke(MonoBehaviour mb, string method, float t)
        {
            if (FindMethod(mb.GetType(), method, 0) == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called."); return; }
            invokes.Add(new Pending { owner = mb, method = method, at = time + t, frame = frameCount });
        }
        internal static void CancelInvokes(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.owner == (object)mb && i.method == method);
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.owner == (object)mb && i.method == method);
        static void RunInvokes()
        {
            foreach (var p in invokes.OrderBy(i => i.at).ToList())
            {
                if (!invokes.Contains(p) || time < p.at - 1e-9 || frameCount <= p.frame) continue;
                if (p.owner.destroyed) { invokes.Remove(p); continue; }
                // As in Unity, a pending Invoke still fires while its object is inactive (SetActive does not cancel it).
                invokes.Remove(p);
                CallMessage(p.owner, p.method);
            }
        }

        // ---------- scenes ----------
        internal static void RequestScene(string name, AsyncOperation op) { pendingScene = name; pendingOp = op; }
        static void DoLoadScene(string name)
        {
            foreach (var g in SceneObjects().Where(g => g.m_transform.m_parent == null && !g.dontDestroyOnLoad).ToList()) DestroyNow(g);
            allObjects.RemoveAll(g => g.destroyed); behaviours.RemoveAll(b => b.destroyed);
            Wiring.placeholders.Clear();
            ActiveScene = name;
            if (!builders.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered."); return; }
            var before = new HashSet<GameObject>(allObjects);
            suspend++;
            try
            {
                Guard(build);
                foreach (var g in SceneObjects().Where(g => !before.Contains(g) && g.m_transform.m_parent == null).ToList()) Wiring.WireTree(g);
            }
            finally { Resume(); }
        }

        // ---------- the frame ----------
        static void Frame(float dt)
        {
            frameCount++;
            // Time advances by the whole scaled step with no upper limit, so Step(1f) gives a
            // deltaTime of one second, whereas Unity clamps deltaTime to Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime; unscaledTime += dt;
            for (int pass = 0; pass < 10; pass++)
            {
                var toStart = behaviours.Where(b => b.running && !b.started && !b.destroyed).ToList();
                if (toStart.Count == 0) break;
                foreach (var b in toStart)
                    if (b.running && !b.started && !b.destroyed) { b.started = true; if (CallMessage(b, "Start") is IEnumerator e) StartCoroutine(b, e); }
            }
            // FixedUpdate runs exactly once per frame whatever dt is, and Time.deltaTime inside it
            // is still the frame's scaled step; Unity runs FixedUpdate zero or more times per
            // frame on a fixed timestep and reports Time.fixedDeltaTime there.
            CallAll("FixedUpdate");
            CallAll("Update");
            RunInvokes();
            ResumeCoroutines(false);
            var f = OnFrame; if (f != null) Guard(f);
            CallAll("LateUpdate");
            ResumeCoroutines(true);
            foreach (var p in pendingDestroy.Where(p => p.at <= time + 1e-9).ToList()) { pendingDestroy.Remove(p); DestroyNow(p.obj); }
            // A scene requested with LoadSceneAsync loads whole at the end of the frame in which
            // it was requested, and its AsyncOperation completes right after, while Unity loads it
            // in the background over several frames; if allowSceneActivation is false, the load
            // waits here until it is set to true.
            if (pendingScene != null && (pendingOp == null || pendingOp.allowSceneActivation))
            {
                var name = pendingScene; var op = pendingOp; pendingScene = null; pendingOp = null;
                DoLoadScene(name);
                op?.Complete();
            }
            allObjects.RemoveAll(g => g.destroyed); behaviours.RemoveAll(b => b.destroyed);
            touches = new Touch[0];
        }
        static void CallAll(string message)
        {
            foreach (var b in behaviours.ToList())
                if (b.running && b.started && !b.destroyed && HasMessage(b, message)) CallMessage(b, message);
        }
        internal static void QuitNow()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            // Only OnApplicationQuit is sent and nothing is destroyed afterwards, unlike Unity,
            // where quitting goes on to tear the scene down, so OnDisable and OnDestroy follow.
            foreach (var mb in behaviours.Where(b => !b.destroyed).ToList()) CallMessage(mb, "OnApplicationQuit");
        }
    }

    public static class Time
    {
        public static float deltaTime => StandInPlayer.deltaTime;
        public static float time => (float)StandInPlayer.time;
        public static float timeScale { get => StandInPlayer.timeScale; set => StandInPlayer.timeScale = Math.Max(0f, value); }
    }
}
