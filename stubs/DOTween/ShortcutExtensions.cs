// Working replacement for DOTween's shortcut tweens on Transform, RectTransform, UI Image/Text and SpriteRenderer, and DOKill on components.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ----- Transform -----
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            // These moves take no snapping argument in this stub, while DOTween's DOMove and its
            // local, axis and anchor variants accept an optional snapping flag.
            return Tweener.Create(target, () => target.position, x => target.position = x, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Create(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, Vector3.LerpUnclamped);
        }

        // The single-axis moves set only their axis, so two of them can run on one transform at once.
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.localPosition.z, z => { var p = target.localPosition; p.z = z; target.localPosition = p; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Create(target, () => target.localScale, x => target.localScale = x, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
                return new Tweener(target, duration, () =>
                {
                    var start = target.localRotation;
                    return t => target.localRotation = start * Quaternion.Euler(endValue * t);
                });
            // Every mode other than LocalAxisAdd takes the shortest slerp here, unlike DOTween,
            // where FastBeyond360 can turn past a full circle and WorldAxisAdd adds the rotation
            // in world axes.
            return Tweener.Create(target, () => target.localRotation, x => target.localRotation = x, Quaternion.Euler(endValue), duration, Quaternion.SlerpUnclamped);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return Tweener.Create(target, () => target.rotation, x => target.rotation = x, endValue, duration, Quaternion.SlerpUnclamped);
        }

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            // The axisConstraint argument is ignored in this stub, so the look rotation is never
            // held to an axis, unlike DOTween, which locks rotation on the given axis.
            return new Tweener(target, duration, () =>
            {
                var start = target.rotation;
                var dir = towards - target.position;
                var end = dir == Vector3.zero ? start : Quaternion.LookRotation(dir, up ?? Vector3.up);
                return t => target.rotation = Quaternion.SlerpUnclamped(start, end, t);
            });
        }

        /// <summary>Shakes localPosition through random points (vibrato a second), each turning back from the last
        /// by up to randomness degrees, shrinking to nothing when fadeOut; ends where it started.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            var tween = new Tweener(target, duration, () =>
            {
                var start = target.localPosition;
                var count = Mathf.Max(2, (int)(vibrato * duration));
                var points = new List<Vector3> { Vector3.zero };
                var dir = Random.onUnitSphere;
                for (int i = 1; i < count; i++)
                {
                    var size = strength * (fadeOut ? 1f - (i - 1f) / count : 1f);
                    points.Add(dir * size);
                    dir = Quaternion.AngleAxis(Random.Range(-randomness, randomness), Random.onUnitSphere) * -dir;
                }
                points.Add(Vector3.zero);
                return t =>
                {
                    var f = Mathf.Clamp01(t) * (points.Count - 1);
                    var i = Mathf.Min((int)f, points.Count - 2);
                    var p = start + Vector3.LerpUnclamped(points[i], points[i + 1], f - i);
                    if (snapping) p = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
                    target.localPosition = p;
                };
            });
            tween.ease = Ease.Linear;
            return tween;
        }

        // ----- RectTransform -----
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweener.Create(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, Vector2.LerpUnclamped);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.anchoredPosition.x, x => { var p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.anchoredPosition.y, y => { var p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration, Mathf.LerpUnclamped);
        }

        // ----- UI and sprites -----
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Tweener.Create(target, () => target.color, x => target.color = x, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Tweener.Create(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Tweener.Create(target, () => target.color, x => target.color = x, endValue, duration, Color.LerpUnclamped);
        }

        // ----- kill -----
        /// <summary>Kills the tweens whose target is this component (completing them first when asked).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }
    }
}
