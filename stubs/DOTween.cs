// Stand-in for DOTween (DG.Tweening), the tween library: linear tweens and sequences on game time.
// A tween takes its start value at its first update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    /// <summary>Runs the playing tweens once a frame.</summary>
    internal static class TweenManager
    {
        internal static readonly List<Tween> active = new List<Tween>();

        internal static void Update(float dt)
        {
            foreach (var t in active.ToList())
            {
                if (active.Contains(t) && t.Run(dt) >= 0)
                {
                    active.Remove(t);
                    if (t.onComplete != null) t.onComplete();
                }
            }
        }
    }
}

namespace DG.Tweening
{
    public class Tween
    {
        readonly object target;
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;
        float elapsed;
        bool begun;
        internal Action onComplete;

        internal Tween(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
            TweenManager.active.Add(this);
        }

        /// <summary>Moves the tween on by dt; returns the time left over once it is done, else -1.</summary>
        internal virtual float Run(float dt)
        {
            if (!begun)
            {
                begun = true;
                if (begin != null) begin();
            }
            elapsed += dt;
            // Progress is linear here; DOTween itself eases with OutQuad by default.
            if (apply != null) apply(duration > 0 ? Math.Min(1f, elapsed / duration) : 1f);
            return elapsed >= duration ? elapsed - duration : -1;
        }

        internal virtual bool Has(object t) { return ReferenceEquals(target, t); }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;

        internal Sequence() : base(null, 0, null, null) { }

        public Sequence Append(Tween t)
        {
            TweenManager.active.Remove(t);
            items.Add(t);
            return this;
        }

        public Sequence AppendInterval(float interval) { return Append(new Tween(null, interval, null, null)); }

        internal override float Run(float dt)
        {
            for (; index < items.Count; index++)
            {
                dt = items[index].Run(dt);
                if (dt < 0) return -1;
            }
            return dt;
        }

        internal override bool Has(object t) { return items.Any(i => i.Has(t)); }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }

        /// <summary>Stops the tweens on the target, and the sequences that hold one.</summary>
        public static void Kill(object target) { TweenManager.active.RemoveAll(t => t.Has(target)); }
    }

    public static class ShortcutExtensions
    {
        static Tween Fade(object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            float from = 0;
            return new Tween(target, duration, () => from = get().a, k =>
            {
                var c = get();
                c.a = from + (endValue - from) * k;
                set(c);
            });
        }

        public static Tween DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tween DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var from = Vector3.zero;
            return new Tween(target, duration, () => from = target.localScale, k => target.localScale = from + (endValue - from) * k);
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Moves to endValue in numJumps arcs that rise jumpPower above the line.</summary>
        public static Tween DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var from = Vector3.zero;
            return new Tween(target, duration, () => from = target.position, k =>
            {
                var p = from + (endValue - from) * k;
                float f = k * numJumps % 1f;
                p.y += jumpPower * 4f * f * (1f - f);
                target.position = p;
            });
        }
    }
}
