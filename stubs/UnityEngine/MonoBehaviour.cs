// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (coroutines, Invoke by name), yield instructions, AsyncOperation, ResourceRequest.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, running, started;
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine) => StandInPlayer.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = StandInPlayer.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = m.Invoke(this, value == null ? null : new[] { value }) as IEnumerator;
            return e == null ? null : StandInPlayer.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => StandInPlayer.StopCoroutines(this, c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => StandInPlayer.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => StandInPlayer.StopCoroutines(this, c => c.method == methodName);
        public void StopAllCoroutines() => StandInPlayer.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => StandInPlayer.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => StandInPlayer.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => StandInPlayer.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => StandInPlayer.CancelInvokes(this, methodName);
        public bool IsInvoking() => StandInPlayer.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => StandInPlayer.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    /// <summary>A running coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double waitUntil;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float time) { until = StandInPlayer.realtime + time; }
        public override bool keepWaiting => StandInPlayer.realtime < until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        internal float m_progress;
        public virtual bool isDone => m_done;
        public virtual float progress => m_done ? 1f : m_progress;
        public virtual bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { if (m_done) return; m_done = true; m_progress = 1f; completed?.Invoke(this); }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset => m_asset;
    }
}
