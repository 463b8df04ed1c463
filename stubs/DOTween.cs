// Replacement for DOTween (DG.Tweening): the tweens the game starts, moved each frame by Host from their
// start value to their end value with their ease.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        OutCubic,
    }

    public sealed class Tweener
    {
        private readonly Action<float> _apply;
        private readonly float _duration;
        private float _elapsed;
        private Ease _ease = Ease.OutQuad;
        private TweenCallback _onComplete;
        internal readonly Object Target;

        internal Tweener(Object target, float duration, Action<float> apply)
        {
            Target = target;
            _duration = duration;
            _apply = apply;
            DOTween.Tweens.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            _onComplete = action;
            return this;
        }

        /// <summary>
        /// Moves on by the time given; true once it has reached its end and called OnComplete.
        /// </summary>
        internal bool Step(float deltaTime)
        {
            _elapsed += deltaTime;
            float t = _duration > 0 ? Math.Min(_elapsed / _duration, 1) : 1;
            _apply(_ease == Ease.Linear ? t : 1 - (float)Math.Pow(1 - t, _ease == Ease.OutCubic ? 3 : 2));
            if (t < 1)
            {
                return false;
            }

            _onComplete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> Tweens = new List<Tweener>();

        /// <summary>
        /// Tweens start at once, so this only counts those of the target.
        /// </summary>
        public static int Play(object target) => Tweens.Count(t => ReferenceEquals(t.Target, target));

        /// <summary>
        /// Steps every tween; those whose target was destroyed are dropped.
        /// </summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tweener tween in Tweens.ToArray())
            {
                if (tween.Target == null || tween.Step(deltaTime))
                {
                    Tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return new Tweener(target, duration, e => target.position = start + (endValue - start) * e);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float start = target.localPosition.x;
            return new Tweener(target, duration, e => target.localPosition.x = start + (endValue - start) * e);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            float start = target.volume;
            return new Tweener(target, duration, e => target.volume = start + (endValue - start) * e);
        }
    }
}
