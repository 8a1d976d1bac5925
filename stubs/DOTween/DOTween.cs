// Working replacement for DOTween's manager: Init, To, and the hidden "[DOTween]" object whose Update advances every tween by Time.deltaTime.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// Takes no settings and returns nothing in this stub, unlike DOTween's Init, which takes
        /// recycling, safe-mode and log options and returns an object for setting tween capacity.
        /// </summary>
        public static void Init() { TweenManager.EnsureRunner(); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Create(null, () => getter(), x => setter(x), endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Tweener.Create(null, () => getter(), x => setter(x), endValue, duration, Color.LerpUnclamped);
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _runner;

        internal static void EnsureRunner()
        {
            if (_runner != null) return;
            var go = new GameObject("[DOTween]");
            go.hideFlags = HideFlags.HideInHierarchy;
            UnityEngine.Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<DOTweenComponent>();
        }

        internal static void Add(Tween t) { EnsureRunner(); _tweens.Add(t); }
        internal static void Remove(Tween t) { _tweens.Remove(t); }

        internal static int KillTarget(object target, bool complete)
        {
            int killed = 0;
            foreach (var t in _tweens.ToArray())
                if (ReferenceEquals(t.target, target) && t.active) { t.Kill(complete); killed++; }
            return killed;
        }

        internal static void Update(float dt)
        {
            foreach (var t in _tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetGone) { t.KillNow(); continue; }
                try { t.Advance(dt); }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween failed and was killed: " + e.Message);
                    t.KillNow();
                }
            }
        }

        internal static void Clear(DOTweenComponent runner)
        {
            if (!ReferenceEquals(runner, _runner)) return;
            foreach (var t in _tweens) { t.active = false; t.playing = false; }
            _tweens.Clear();
            _runner = null;
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden runner: advances all tweens once a frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update() { TweenManager.Update(Time.deltaTime); }
        private void OnDestroy() { TweenManager.Clear(this); }
    }
}
