// Stand-in for the DOTween tween library: tweens, sequences and the shortcut tweens the scripts call,
// driven each frame on simulated time by a hidden DontDestroyOnLoad component.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target, id;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal bool paused, killed, nested;

        /// <summary>Moves the tween on by dt; returns the time left over once it has ended, or -1 while it runs.</summary>
        internal float Advance(float dt)
        {
            // A destroyed target stops its tween quietly, as the library's safe mode does.
            if (target is UnityEngine.Object o && o == null) killed = true;
            if (killed) return dt;
            if (paused || (delay -= dt) > 0) return -1;
            // What the delay did not use moves the tween itself.
            dt = Math.Min(dt, -delay);
            delay = 0;
            float left = Run(dt);
            if (left >= 0 && !killed)
            {
                // Killed before the callback, so it fires once even if it touches this tween.
                killed = true;
                try
                {
                    onComplete?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return left;
        }

        internal abstract float Run(float dt);

        internal void Stop(bool complete)
        {
            // Infinite loops never complete, so they are only stopped.
            if (complete && loops >= 0 && !killed)
            {
                paused = false;
                Advance(float.PositiveInfinity);
            }
            killed = true;
        }
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action startup;
        readonly Action<float> apply;
        float time;
        bool started;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override float Run(float dt)
        {
            // Start values are read after the delay, when the tween first runs.
            if (!started) startup?.Invoke();
            started = true;
            time += dt;
            float full = duration * Math.Max(loops, 1);
            bool end = duration <= 0 || loops >= 0 && time >= full;
            int loop = end ? Math.Max(loops, 1) - 1 : (int)(time / duration);
            float p = end ? duration : time - loop * duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = duration - p;
            apply?.Invoke(Evaluate(duration > 0 ? p / duration : 1));
            return end ? time - full : -1;
        }

        float Evaluate(float p)
        {
            float q = 1 - p;
            return ease switch
            {
                Ease.Linear => p,
                Ease.InQuad => p * p,
                Ease.InOutQuad => p < 0.5f ? 2 * p * p : 1 - 2 * q * q,
                // OutQuad, also the library's default ease.
                _ => 1 - q * q,
            };
        }
    }

    /// <summary>Runs its items one after another; loops are not supported.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;

        public Sequence Append(Tween t)
        {
            t.nested = true;
            items.Add(t);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => Append(new Tweener(null, 0, null, null) { onComplete = callback });

        public Sequence AppendInterval(float interval) => Append(new Tweener(null, interval, null, null));

        internal override float Run(float dt)
        {
            for (; index < items.Count; index++)
            {
                dt = items[index].Advance(dt);
                if (dt < 0) return -1;
            }
            return dt;
        }
    }

    /// <summary>The hidden component that updates the running tweens; a new one is made after a reset.</summary>
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            instance.tweens.Add(t);
            return t;
        }

        /// <summary>Applies act to each running top-level tween whose target or id is the very object o.</summary>
        internal static int Each(object o, Action<Tween> act)
        {
            int n = 0;
            if (instance != null && o != null)
            {
                foreach (Tween t in instance.tweens.FindAll(t => !t.killed && !t.nested
                    && (ReferenceEquals(t.target, o) || ReferenceEquals(t.id, o))))
                {
                    act(t);
                    n++;
                }
            }
            return n;
        }

        void Update()
        {
            // Tweens made during this update wait for the next one, as autoPlay does.
            foreach (Tween t in tweens.ToArray())
            {
                if (t.nested) continue;
                try
                {
                    t.Advance(Time.deltaTime);
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.killed || t.nested);
        }
    }

    public static class DOTween
    {
        public static Tweener To(Action<float> setter, float startValue, float endValue, float duration) =>
            TweenRunner.Add(new Tweener(null, duration, null, e => setter(startValue + (endValue - startValue) * e)));

        public static Sequence Sequence() => TweenRunner.Add(new Sequence());

        public static int Kill(object targetOrId, bool complete = false) => TweenRunner.Each(targetOrId, t => t.Stop(complete));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T Play<T>(this T t) where T : Tween { t.paused = false; return t; }

        public static bool IsPlaying(this Tween t) => !t.killed && !t.paused;

        public static void Kill(this Tween t, bool complete = false) => t.Stop(complete);
    }

    public static class ShortcutExtensions
    {
        /// <summary>A tween of target from the value get reads when it starts, set each frame to at(from, eased).</summary>
        static Tweener Shortcut<V>(object target, float duration, Func<V> get, Action<V> set, Func<V, float, V> at)
        {
            V from = default;
            return TweenRunner.Add(new Tweener(target, duration, () => from = get(), e => set(at(from, e))));
        }

        static Color Alpha(Color c, float a)
        {
            c.a = a;
            return c;
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            Shortcut(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v,
                (f, e) => f + (endValue - f) * e);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            Shortcut(target, duration, () => target.sizeDelta, v => target.sizeDelta = v,
                (f, e) => f + (endValue - f) * e);

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            Shortcut(target, duration, () => target.color.a, a => target.color = Alpha(target.color, a),
                (f, e) => f + (endValue - f) * e);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Shortcut(target, duration, () => target.color.a, a => target.color = Alpha(target.color, a),
                (f, e) => f + (endValue - f) * e);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Shortcut(target, duration, () => target.fillAmount, a => target.fillAmount = a,
                (f, e) => f + (Mathf.Clamp01(endValue) - f) * e);

        /// <summary>LocalAxisAdd turns the local angles by endValue; Fast turns the short way to endValue.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            bool add = mode == RotateMode.LocalAxisAdd;
            return Shortcut(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, (f, e) =>
            {
                Vector3 by = add ? endValue : endValue - f;
                return f + (add ? by : new Vector3(Wrap(by.x), Wrap(by.y), Wrap(by.z))) * e;
            });
        }

        static float Wrap(float angle) => (angle % 360 + 540) % 360 - 180;

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DOPlay(this Component target) => TweenRunner.Each(target, t => t.paused = false);

        public static int DOPause(this Component target) => TweenRunner.Each(target, t => t.paused = true);
    }
}
