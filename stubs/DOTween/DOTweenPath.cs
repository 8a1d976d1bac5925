// Working replacement for DOTween Pro's DOTweenPath: moves its transform from where it stands through the waypoints wps (straight segments, even speed).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public bool isLocal;
        public bool autoPlay = true;
        public bool autoKill = true;

        private Tween _tween;
        private bool _created;

        private void Awake() { Create(); }

        public void DOPlay() { Create(); if (_tween != null && _tween.active) _tween.playing = !_tween.completed; }
        public void DOPause() { Create(); if (_tween != null) _tween.playing = false; }
        public void DOComplete() { Create(); if (_tween != null) _tween.Complete(); }
        public void DORestart() { Create(); if (_tween != null) _tween.Restart(); }

        private void Create()
        {
            if (_created) return;
            _created = true;
            if (wps == null || wps.Count == 0) return;
            var t = transform;
            // The path is always straight segments here, while DOTween Pro's DOTweenPath also has
            // a pathType field for curved paths, which this stub lacks.
            var tween = new Tweener(t, duration, () =>
            {
                var points = new List<Vector3> { isLocal ? t.localPosition : t.position };
                points.AddRange(wps);
                var lengths = new float[points.Count];
                for (int i = 1; i < points.Count; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
                var total = lengths[points.Count - 1];
                return f =>
                {
                    var d = Mathf.Clamp01(f) * total;
                    var i = 1;
                    while (i < points.Count - 1 && lengths[i] < d) i++;
                    var span = lengths[i] - lengths[i - 1];
                    var p = Vector3.LerpUnclamped(points[i - 1], points[i], span > 0f ? (d - lengths[i - 1]) / span : 1f);
                    if (isLocal) t.localPosition = p; else t.position = p;
                };
            });
            tween.ease = easeType;
            tween.loops = loops == 0 ? 1 : loops;
            tween.autoKill = autoKill;
            tween.playing = autoPlay;
            _tween = tween;
        }
    }
}
