// Stand-in for DOTween (DG.Tweening, with its UI and audio shortcuts): the tweens src/ starts. They run on game time
// (StandInPlayer.OnFrame, Time.deltaTime): each reads its start value when it starts (after its delay), moves to the end
// value over its duration (eases stay linear), and at the end sets the end value and calls OnComplete. Kill/DOKill stop
// a tween without OnComplete unless complete is true. A tween whose target is destroyed is dropped silently (safe mode).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutQuint, InCirc, OutElastic, InBack, OutBack, InOutBack, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public interface IDOTweenInit { }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal int loops = 1;            // -1 = infinite
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool alive = true, nested;

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        /// <summary>Runs dt seconds of the tween; when it ends: marks it dead, calls OnComplete, returns the unused time.</summary>
        internal float Advance(float dt)
        {
            if (!alive) return dt;
            if (delay > 0f) { float d = Math.Min(dt, delay); delay -= d; dt -= d; if (delay > 0f) return 0f; }
            if (!Run(ref dt)) return 0f;
            alive = false;
            if (onComplete != null) StandInPlayer.Guard(() => onComplete());
            return dt;
        }
        protected abstract bool Run(ref float dt);

        internal void Kill(bool complete)
        {
            if (alive && complete && loops >= 0) Advance(1e30f);
            alive = false;
        }
    }

    public sealed class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> startup; // reads the start value, returns the setter for a position 0..1
        Action<float> apply;
        float elapsed;

        internal Tweener(object target, float duration, Func<Action<float>> startup) { this.target = target; this.duration = duration; this.startup = startup; }

        protected override bool Run(ref float dt)
        {
            if (apply == null) apply = startup();
            int n = Math.Max(loops, 1);
            elapsed += dt;
            bool done = loops >= 0 && elapsed >= duration * n;
            int loop; float p;
            if (done) { loop = n - 1; p = 1f; dt = elapsed - duration * n; }
            else if (duration <= 0f) { loop = 0; p = 1f; dt = 0f; }
            else { loop = (int)(elapsed / duration); p = elapsed / duration - loop; dt = 0f; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            if (!TargetGone) apply(p);
            return done;
        }
    }

    /// <summary>Appended tweens and callbacks run one after the other; OnComplete follows the last.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        internal Sequence Add(Tween t) { t.nested = true; items.Add(t); return this; }
        protected override bool Run(ref float dt)
        {
            while (items.Count > 0)
            {
                dt = items[0].Advance(dt);
                if (items[0].alive) return false;
                items.RemoveAt(0);
            }
            return true;
        }
    }

    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenManager()
        {
            StandInPlayer.OnFrame += Update;
            StandInPlayer.OnReset += () => tweens.Clear();
        }
        internal static T Play<T>(T t) where T : Tween { tweens.Add(t); return t; }
        internal static Tweener To(object target, float duration, Func<Action<float>> startup) => Play(new Tweener(target, duration, startup));
        internal static List<Tween> Active(Func<Tween, bool> match) => tweens.Where(t => t.alive && !t.nested && match(t)).ToList();
        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.alive || t.nested) continue;
                if (t.TargetGone) { t.alive = false; continue; }
                try { t.Advance(dt); }
                catch (Exception e) { t.alive = false; StandInPlayer.LogException(e); }
            }
            tweens.RemoveAll(t => !t.alive || t.nested);
        }
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;
        internal static float Lerp(float a, float b, float p) => a + (b - a) * p;
    }

    public static class DOTween
    {
        /// <summary>
        /// Returns null here, so nothing can be chained on the result. DOTween's Init returns an
        /// IDOTweenInit object for further settings, such as SetCapacity.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) => null;
        public static Sequence Sequence() => TweenManager.Play(new Sequence());
        /// <summary>True while a tween on this target (or with this id) is alive: waiting on its delay or running.</summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false) => TweenManager.Active(t => ReferenceEquals(t.target, targetOrId)).Count > 0;
        public static int Kill(object targetOrId, bool complete = false) => KillWhere(t => ReferenceEquals(t.target, targetOrId), complete);
        public static int KillAll(bool complete = false) => KillWhere(t => true, complete);
        static int KillWhere(Func<Tween, bool> match, bool complete)
        {
            var list = TweenManager.Active(match);
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls onVirtualUpdate with the value moving from `from` to `to`, once each frame it runs.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            TweenManager.To(null, duration, () => p => onVirtualUpdate(TweenManager.Lerp(from, to, p)));
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>
        /// All three overloads return the tween unchanged. DOTween's default ease is OutQuad, so in
        /// this stub even a tween that never calls SetEase moves at a constant rate, where DOTween
        /// would slow it toward the end.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween => t;
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween => t;
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops; t.loopType = loopType; return t; }
        public static Sequence Append(this Sequence s, Tween t) => s.Add(t);
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(new Tweener(null, 0f, () => p => { }) { onComplete = callback });
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        /// <summary>
        /// The snapping flag is ignored here and in DOLocalMove and the DOAnchorPos shortcuts, so
        /// positions take fractional values. In DOTween, snapping rounds each tweened value to a
        /// whole number.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            TweenManager.To(t, duration, () => { var s = t.position; return p => t.position = TweenManager.Lerp(s, endValue, p); });
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            TweenManager.To(t, duration, () => { var s = t.localPosition; return p => t.localPosition = TweenManager.Lerp(s, endValue, p); });
        /// <summary>Fast turns each axis the short way; FastBeyond360 turns by the plain difference of the angles.</summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            TweenManager.To(t, duration, () =>
            {
                var s = t.eulerAngles;
                var e = mode == RotateMode.Fast ? s + new Vector3(Mathf.DeltaAngle(s.x, endValue.x), Mathf.DeltaAngle(s.y, endValue.y), Mathf.DeltaAngle(s.z, endValue.z)) : endValue;
                return p => t.eulerAngles = TweenManager.Lerp(s, e, p);
            });
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            TweenManager.To(t, duration, () => { var s = t.localScale; return p => t.localScale = TweenManager.Lerp(s, endValue, p); });
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            TweenManager.To(t, duration, () => { float s = t.localScale.x; return p => { var v = t.localScale; v.x = TweenManager.Lerp(s, endValue, p); t.localScale = v; }; });
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            TweenManager.To(t, duration, () => { float s = t.localScale.y; return p => { var v = t.localScale; v.y = TweenManager.Lerp(s, endValue, p); t.localScale = v; }; });
        public static Tweener DOFade(this AudioSource a, float endValue, float duration) =>
            TweenManager.To(a, duration, () => { float s = a.volume; return p => a.volume = TweenManager.Lerp(s, endValue, p); });
        public static Tweener DOFade(this Material m, float endValue, float duration) =>
            TweenManager.To(m, duration, () => { float s = m.color.a; return p => { var c = m.color; c.a = TweenManager.Lerp(s, endValue, p); m.color = c; }; });
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            TweenManager.To(t, duration, () => { Vector3 s = t.anchoredPosition; return p => t.anchoredPosition = TweenManager.Lerp(s, endValue, p); });
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            TweenManager.To(t, duration, () => { float s = t.anchoredPosition.x; return p => { var v = t.anchoredPosition; v.x = TweenManager.Lerp(s, endValue, p); t.anchoredPosition = v; }; });
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            TweenManager.To(t, duration, () => { float s = t.anchoredPosition.y; return p => { var v = t.anchoredPosition; v.y = TweenManager.Lerp(s, endValue, p); t.anchoredPosition = v; }; });
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            TweenManager.To(g, duration, () => { float s = g.alpha; return p => g.alpha = TweenManager.Lerp(s, endValue, p); });
        public static Tweener DOFade(this Image i, float endValue, float duration) =>
            TweenManager.To(i, duration, () => { float s = i.color.a; return p => { var c = i.color; c.a = TweenManager.Lerp(s, endValue, p); i.color = c; }; });
        public static Tweener DOFillAmount(this Image i, float endValue, float duration) =>
            TweenManager.To(i, duration, () => { float s = i.fillAmount; float e = Mathf.Clamp01(endValue); return p => i.fillAmount = TweenManager.Lerp(s, e, p); });
    }
}
