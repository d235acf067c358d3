// Stand-in for the Unity engine's small namespaces: UnityEngine.Events (with the editor's UnityEventTools), EventSystems,
// SceneManagement, Audio, SocialPlatforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    /// <summary>A call set in the inspector, as a saved scene or prefab holds it: the target's method by name, with no
    /// argument or the one stored argument that the mode names.</summary>
    [Serializable]
    internal sealed class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName = "";
        public PersistentListenerMode m_Mode = PersistentListenerMode.Void;
        public ArgumentCache m_Arguments = new ArgumentCache();

        object Argument => m_Mode switch
        {
            PersistentListenerMode.Object => m_Arguments.m_ObjectArgument, PersistentListenerMode.Int => m_Arguments.m_IntArgument,
            PersistentListenerMode.Float => m_Arguments.m_FloatArgument, PersistentListenerMode.String => m_Arguments.m_StringArgument,
            PersistentListenerMode.Bool => m_Arguments.m_BoolArgument, _ => null,
        };
        Type ArgumentType => m_Mode switch
        {
            PersistentListenerMode.Object => m_Arguments.m_ObjectArgument?.GetType() ?? typeof(Object), PersistentListenerMode.Int => typeof(int),
            PersistentListenerMode.Float => typeof(float), PersistentListenerMode.String => typeof(string), PersistentListenerMode.Bool => typeof(bool), _ => null,
        };

        /// <summary>Calls the method whose one parameter takes the argument (none for Void); a destroyed target is skipped.</summary>
        internal void Invoke()
        {
            if (Object.IsNull(m_Target)) return;
            var at = ArgumentType;
            var method = m_Target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == m_MethodName && m.ReturnType == typeof(void) && (at == null
                    ? m.GetParameters().Length == 0
                    : m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(at)))
                ?? throw new MissingMethodException(m_Target.GetType().Name, m_MethodName + " (persistent call, " + m_Mode + ")");
            try { method.Invoke(m_Target, at == null ? null : new[] { Argument }); }
            catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
    [Serializable]
    internal sealed class ArgumentCache
    {
        public Object m_ObjectArgument;
        public int m_IntArgument;
        public float m_FloatArgument;
        public string m_StringArgument = "";
        public bool m_BoolArgument;
    }
    [Serializable]
    internal sealed class PersistentCallGroup
    {
        public List<PersistentCall> m_Calls = new List<PersistentCall>();
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        // Inspector calls: loaded with the scene or prefab and copied by Instantiate.
        [SerializeField] internal PersistentCallGroup m_PersistentCalls = new PersistentCallGroup();
        // Runtime listeners: Instantiate does not copy them, as in Unity.
        [NonSerialized] internal readonly List<UnityAction> listeners = new List<UnityAction>();
        public void RemoveAllListeners() => listeners.Clear();
    }
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        /// <summary>Calls the persistent calls, then the runtime listeners, in order; an exception is logged and the others
        /// still run, as Unity does.</summary>
        public void Invoke()
        {
            foreach (var call in m_PersistentCalls.m_Calls.ToArray()) StandInPlayer.Guard(call.Invoke);
            foreach (var call in listeners.ToArray()) StandInPlayer.Guard(() => call());
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>Stand-in for the Unity editor's UnityEventTools: what an editor script calls to write a persistent call into
    /// a scene it builds (the host's scene builders).</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => Add(unityEvent, call, PersistentListenerMode.Void, null);
        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : Object
            => Add(unityEvent, call, PersistentListenerMode.Object, argument);

        static void Add(UnityEventBase unityEvent, Delegate call, PersistentListenerMode mode, Object argument)
            => unityEvent.m_PersistentCalls.m_Calls.Add(new PersistentCall
            {
                m_Target = call.Target as Object ?? throw new ArgumentException("a persistent call's target is a UnityEngine.Object"),
                m_MethodName = call.Method.Name, m_Mode = mode, m_Arguments = new ArgumentCache { m_ObjectArgument = argument },
            });
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The UI event system: no pointer is ever over a UI object.</summary>
    public class EventSystem : MonoBehaviour
    {
        static EventSystem m_current;
        public static EventSystem current
        {
            get { if (m_current == null) m_current = new GameObject("EventSystem").AddComponent<EventSystem>(); return m_current; }
            set => m_current = value;
        }
        public bool IsPointerOverGameObject(int pointerId) => false;
        void Awake() { if (m_current == null) m_current = this; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Loads happen at the end of the current frame through StandInPlayer (builders registered with RegisterScene).</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => StandInPlayer.RequestScene(sceneName, null);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { m_progress = 0.9f };
            StandInPlayer.RequestScene(sceneName, op);
            return op;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILeaderboard { }
}
