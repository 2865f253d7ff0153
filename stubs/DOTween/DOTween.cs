// Stand-in for DOTween (DG.Tweening): linear tweens of a transform's scale and a material's alpha.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Runs from the start value, taken when it is made, to the end value over its duration, stepped
    /// every frame by Time.deltaTime, and completes by itself.
    /// </summary>
    public class Tween
    {
        public TweenCallback onComplete;
        readonly Action<float> apply;
        readonly float duration;
        float elapsed;
        bool playing = true, complete, killed;

        internal Tween(Action<float> apply, float duration)
        {
            this.apply = apply;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        internal void Step()
        {
            if (!playing || complete || killed) return;
            elapsed += Time.deltaTime;
            if (elapsed >= duration) Complete();
            else apply(elapsed / duration);
        }

        public void Play()
        {
            playing = true;
        }

        /// <summary>
        /// Back to the start value, paused, with no callback.
        /// </summary>
        public void Rewind()
        {
            if (killed) return;
            elapsed = 0;
            playing = false;
            complete = false;
            apply(0);
        }

        /// <summary>
        /// To the end value, then onComplete.
        /// </summary>
        public void Complete()
        {
            if (complete || killed) return;
            complete = true;
            elapsed = duration;
            apply(1);
            onComplete?.Invoke();
        }

        public void Kill()
        {
            killed = true;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Action<float> apply, float duration) : base(apply, duration)
        {
        }
    }

    /// <summary>
    /// The hidden object whose Update steps the tweens; a new scene gets a new one.
    /// </summary>
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (runner == null || !Engine.objects.Contains(runner.gameObject))
            {
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
        }

        void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                tween.Step();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform transform, Vector3 endValue, float duration)
        {
            var start = transform.localScale;
            return new Tweener(t => transform.localScale = start + (endValue - start) * t, duration);
        }

        public static Tweener DOFade(this Material material, float endValue, float duration)
        {
            var start = material.color.a;
            return new Tweener(t => material.color.a = start + (endValue - start) * t, duration);
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }
}
