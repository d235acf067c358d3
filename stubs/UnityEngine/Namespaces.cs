// Stand-in for the Unity engine's small namespaces: UnityEngine.Events, EventSystems, SceneManagement, Audio, SocialPlatforms.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners: Instantiate does not copy them, as in Unity.
        [NonSerialized] internal readonly List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() => listeners.Clear();
        public int GetPersistentEventCount() => 0;
        /// <summary>Calls the listeners in order; an exception is logged and the others still run, as Unity does.</summary>
        protected void InvokeAll(params object[] args)
        {
            foreach (var d in listeners.ToArray()) StandInPlayer.Guard(() => d.DynamicInvoke(args.Length == 0 ? null : args));
        }
    }
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => InvokeAll();
    }
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(arg0, arg1);
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The UI event system: no pointer is ever over a UI object unless a test says so.</summary>
    public class EventSystem : MonoBehaviour
    {
        static EventSystem m_current;
        public static EventSystem current
        {
            get { if (m_current == null) m_current = new GameObject("EventSystem").AddComponent<EventSystem>(); return m_current; }
            set => m_current = value;
        }
        /// <summary>Set by tests to make IsPointerOverGameObject answer true.</summary>
        public static bool PointerOverUI { get; set; }
        public bool IsPointerOverGameObject() => PointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => PointerOverUI;
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        void Awake() { if (m_current == null) m_current = this; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => true;
        public bool IsValid() => !string.IsNullOrEmpty(name);
        public int buildIndex => -1;
    }
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    /// <summary>Loads happen at the end of the current frame through StandInPlayer (builders registered with RegisterScene).</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => StandInPlayer.RequestScene(sceneName, null);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { m_progress = 0.9f };
            StandInPlayer.RequestScene(sceneName, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName);
        public static Scene GetActiveScene() => new Scene { name = StandInPlayer.ActiveScene };
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
    public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; set; } }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILeaderboard
    {
        string id { get; set; }
        bool loading { get; }
    }
}
