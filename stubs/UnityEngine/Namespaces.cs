// Stand-in for the Unity engine's small namespaces: UnityEngine.Events, EventSystems, SceneManagement, Audio, SocialPlatforms.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners: Instantiate does not copy them, as in Unity.
        [NonSerialized] internal readonly System.Collections.Generic.List<UnityAction> listeners = new System.Collections.Generic.List<UnityAction>();
        public void RemoveAllListeners() => listeners.Clear();
    }
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        /// <summary>Calls the listeners in order; an exception is logged and the others still run, as Unity does.</summary>
        public void Invoke() { foreach (var call in listeners.ToArray()) StandInPlayer.Guard(() => call()); }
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
