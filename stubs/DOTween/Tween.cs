// Working replacement for DOTween's Tween/Tweener: a timed value change with delay, ease, loops and OnComplete, advanced by DOTween's frame runner.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist in this stub, while DOTween's Ease has many more; any value other than
    /// Linear is eased as OutQuad by Evaluate.
    /// </summary>
    public enum Ease { Linear = 1, OutQuad = 6 }

    public enum RotateMode { Fast = 0, LocalAxisAdd = 3 }

    public enum AxisConstraint { None = 0 }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal TweenCallback onComplete;

        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool completed;
        private float _delayed;
        private float _position;
        private int _completedLoops;

        /// <summary>Reads start values; called when the delay is over.</summary>
        internal abstract void Startup();
        /// <summary>Sets the value for the eased progress (0..1) of the current loop.</summary>
        internal abstract void Apply(float eased);

        internal bool TargetGone { get { var o = target as UnityEngine.Object; return !ReferenceEquals(o, null) && o == null; } }

        internal void Advance(float dt)
        {
            if (!active || !playing || completed) return;
            if (_delayed < delay)
            {
                _delayed += dt;
                if (_delayed < delay) return;
                dt = _delayed - delay;
            }
            if (!started) { started = true; Startup(); }
            if (duration <= 0f)
            {
                if (loops == -1) { Apply(1f); return; }
                Finish();
                return;
            }
            _position += dt;
            // Each further loop replays from the start value, as DOTween's default
            // LoopType.Restart does; this stub has no Yoyo or Incremental loops.
            while (_position >= duration)
            {
                if (loops != -1 && _completedLoops + 1 >= loops) { Finish(); return; }
                _completedLoops++;
                _position -= duration;
            }
            Apply(Evaluate(ease, _position / duration));
        }

        /// <summary>Jumps to the end and fires OnComplete; tweens with infinite loops can't be completed.</summary>
        internal void Complete()
        {
            if (!active || completed || loops == -1) return;
            if (!started) { started = true; Startup(); }
            Finish();
        }

        /// <summary>Back to the start values and playing again, delay included; a killed tween stays dead.</summary>
        internal void Restart()
        {
            if (!active) return;
            completed = false;
            playing = true;
            _delayed = 0f;
            _position = 0f;
            _completedLoops = 0;
            if (started) Apply(Evaluate(ease, 0f));
        }

        private void Finish()
        {
            completed = true;
            playing = false;
            Apply(Evaluate(ease, 1f));
            if (onComplete != null) onComplete();
            if (autoKill) KillNow();
        }

        internal void KillNow()
        {
            if (!active) return;
            active = false;
            playing = false;
            TweenManager.Remove(this);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                default: return -t * (t - 2f);
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<Action<float>> _startup;
        private Action<float> _apply;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            _startup = startup;
            TweenManager.Add(this);
        }

        internal override void Startup() { _apply = _startup(); }
        internal override void Apply(float eased) { _apply(eased); }

        /// <summary>A tween from the getter's value at startup to end, set through setter.</summary>
        internal static Tweener Create<T>(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            return new Tweener(target, duration, () =>
            {
                var start = getter();
                return t => setter(lerp(start, end, t));
            });
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
