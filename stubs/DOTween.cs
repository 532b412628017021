// Stand-in for DOTween (DG.Tweening): linear tweens that the engine loop advances each frame. A tween
// of duration 0 completes on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear
    }

    public class Tweener
    {
        private readonly float _duration;
        private readonly Action<float> _apply;
        private float _elapsed;
        private Action _onComplete;

        internal Tweener(float duration, Action<float> apply)
        {
            _duration = duration;
            _apply = apply;
            DOTween.Tweens.Add(this);
        }

        /// <summary>
        /// In this stub the ease is ignored and every tween runs linearly. DOTween itself applies
        /// the given ease and otherwise uses a non-linear default.
        /// </summary>
        public Tweener SetEase(Ease ease)
        {
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        public void Kill()
        {
            DOTween.Tweens.Remove(this);
        }

        internal void Update()
        {
            _elapsed += Time.deltaTime;
            var progress = _duration > 0 ? Math.Min(_elapsed / _duration, 1) : 1;
            _apply(progress);
            if (progress < 1) return;
            Kill();
            _onComplete?.Invoke();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> Tweens = new List<Tweener>();

        static DOTween()
        {
            Engine.Tick += () =>
            {
                foreach (var tweener in Tweens.ToArray())
                {
                    if (Tweens.Contains(tweener)) tweener.Update();
                }
            };
        }

        public static Tweener To(Action<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(duration, progress => setter(startValue + (endValue - startValue) * progress));
        }
    }

    public static class ShortcutExtensions
    {
        private static readonly System.Random _random = new System.Random(0);

        public static Tweener DOLocalMove(this Transform transform, Vector3 endValue, float duration)
        {
            var start = transform.localPosition;
            return new Tweener(duration, progress => transform.localPosition = start + (endValue - start) * progress);
        }

        public static Tweener DOShakePosition(this Transform transform, float duration, float strength)
        {
            var start = transform.localPosition;
            return new Tweener(duration, progress =>
            {
                var offset = new Vector3((float)_random.NextDouble() * 2 - 1, (float)_random.NextDouble() * 2 - 1);
                transform.localPosition = start + offset * (strength * (1 - progress));
            });
        }
    }
}
