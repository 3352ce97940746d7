// Stand-in for the DOTween tween library (DG.Tweening): tweens that take a value from where it is to
// an end value over a duration in the engine's scaled time, run by a hidden behaviour kept across scenes.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutCirc
    }

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public class Tweener
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal Ease ease;
        internal Func<Action<float>> begin;
        internal Action<float> apply;
        internal Action onComplete;

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>Starts the tween this many seconds later; its start value is taken then.</summary>
        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        /// <summary>Moves the tween on; true once it has ended.</summary>
        internal bool Tick(float dt)
        {
            elapsed += dt;
            if (elapsed < delay)
                return false;
            if (apply == null)
                apply = begin();
            float k = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            apply(ease == Ease.OutCirc ? (float)Math.Sqrt(1 - (k - 1) * (k - 1)) : k);
            return k >= 1;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete it first jumps to its end. A null tween is left alone.</summary>
        public static void Kill(this Tweener t, bool complete)
        {
            if (t == null || !DOTween.tweens.Remove(t) || !complete)
                return;
            if (t.apply == null)
                t.apply = t.begin();
            t.apply(1);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        private static GameObject runner;

        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            KeepRunner();
        }

        /// <summary>Stops every tween of this target, without completing it.</summary>
        public static void Kill(object target)
        {
            tweens.RemoveAll(t => ReferenceEquals(t.target, target));
        }

        internal static Tweener Start(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            KeepRunner();
            Tweener t = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(t);
            return t;
        }

        private static void KeepRunner()
        {
            if (runner != null)
                return;
            runner = new GameObject("[DOTween]");
            runner.AddComponent<TweenRunner>();
            UnityEngine.Object.DontDestroyOnLoad(runner);
        }

        /// <summary>Moves every tween on; one whose target is gone is dropped, as in safe mode.</summary>
        internal static void Update(float dt)
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (!tweens.Contains(t))
                    continue;
                if ((UnityEngine.Object)t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                if (t.Tick(dt) && tweens.Remove(t))
                    t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            return DOTween.Start(t, duration, () =>
            {
                Vector3 from = t.position;
                return k => t.position = from + (end - from) * k;
            });
        }

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
        {
            return DOTween.Start(t, duration, () =>
            {
                Vector3 from = t.localPosition;
                return k => t.localPosition = new Vector3(from.x + (end - from.x) * k, t.localPosition.y, t.localPosition.z);
            });
        }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        {
            return DOTween.Start(t, duration, () =>
            {
                Vector3 from = t.localPosition;
                return k => t.localPosition = new Vector3(t.localPosition.x, from.y + (end - from.y) * k, t.localPosition.z);
            });
        }

        public static Tweener DOScaleY(this Transform t, float end, float duration)
        {
            return DOTween.Start(t, duration, () =>
            {
                Vector3 from = t.localScale;
                return k => t.localScale = new Vector3(t.localScale.x, from.y + (end - from.y) * k, t.localScale.z);
            });
        }

        /// <summary>Shakes the position by up to strength, less as it goes, and ends where it started.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato, float randomness, bool snapping)
        {
            return DOTween.Start(t, duration, () =>
            {
                Vector3 from = t.position;
                return k => t.position = k < 1 ? from + Shake(strength * (1 - k)) : from;
            });
        }

        /// <summary>Shakes the rotation by up to strength degrees and ends where it started.</summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength, int vibrato, float randomness)
        {
            return DOTween.Start(t, duration, () =>
            {
                Vector3 from = t.rotation.eulerAngles;
                return k => t.rotation = Quaternion.Euler(k < 1 ? from + Shake(strength * (1 - k)) : from);
            });
        }

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration)
        {
            return DOTween.Start(r, duration, () =>
            {
                float from = r.color.a;
                return k => r.color = new Color(r.color.r, r.color.g, r.color.b, from + (end - from) * k);
            });
        }

        public static Tweener DOColor(this Light l, Color end, float duration)
        {
            return DOTween.Start(l, duration, () =>
            {
                Color from = l.color;
                return k => l.color = new Color(from.r + (end.r - from.r) * k, from.g + (end.g - from.g) * k,
                    from.b + (end.b - from.b) * k, from.a + (end.a - from.a) * k);
            });
        }

        private static Vector3 Shake(float strength)
        {
            return new Vector3(UnityEngine.Random.Range(-strength, strength), UnityEngine.Random.Range(-strength, strength),
                UnityEngine.Random.Range(-strength, strength));
        }
    }
}

namespace DG.Tweening.Plugins
{
    /// <summary>The hidden behaviour that moves the tweens on every frame.</summary>
    public class TweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
