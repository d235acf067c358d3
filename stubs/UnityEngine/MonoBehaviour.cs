// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (coroutines, Invoke by name), yield instructions, AsyncOperation, ResourceRequest.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, running, started;

        public Coroutine StartCoroutine(IEnumerator routine) => StandInPlayer.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => StandInPlayer.StopCoroutines(this, c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => StandInPlayer.StopCoroutines(this, c => c == routine);
        public void StopAllCoroutines() => StandInPlayer.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => StandInPlayer.AddInvoke(this, methodName, time);
        public void CancelInvoke(string methodName) => StandInPlayer.CancelInvokes(this, methodName);
        public bool IsInvoking(string methodName) => StandInPlayer.IsInvoking(this, methodName);
    }

    public class YieldInstruction { }

    /// <summary>A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double waitUntil;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        internal float m_progress;
        public virtual bool isDone => m_done;
        public virtual float progress => m_done ? 1f : m_progress;
        public virtual bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after Complete has already run is never called in this stub, whereas
        /// Unity calls a handler registered after completion at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { if (m_done) return; m_done = true; m_progress = 1f; completed?.Invoke(this); }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset => m_asset;
    }
}
