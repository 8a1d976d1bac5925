// Working replacement for Simple Waypoint System's splineMove: each Update moves its transform at speed units/s
// through a PathManager's points (straight segments, facing the way it goes), raising events[i] on reaching point i.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public bool onStart;
        public bool moveToPath;
        public float speed = 5f;
        public int currentPoint;
        public List<UnityEvent> events = new List<UnityEvent>();

        private Vector3[] _points = new Vector3[0];
        private int _next;
        private bool _moving;
        private int _run;

        private void Start() { if (onStart) StartMove(); }

        /// <summary>Starts on pathContainer: from point 0 (or, with moveToPath, from here to point 0).</summary>
        public void StartMove()
        {
            _run++;
            _moving = false;
            if (pathContainer == null) return;
            _points = pathContainer.GetPathPoints();
            if (events == null) events = new List<UnityEvent>();
            while (events.Count < _points.Length) events.Add(new UnityEvent());
            if (events.Count > _points.Length) events.RemoveRange(_points.Length, events.Count - _points.Length);
            if (_points.Length == 0) return;
            if (!moveToPath) transform.position = _points[0];
            currentPoint = 0;
            _next = 0;
            _moving = true;
        }

        public void SetPath(PathManager newPath)
        {
            Stop();
            pathContainer = newPath;
            StartMove();
        }

        public void ChangeSpeed(float value) { speed = value; }

        public void Stop()
        {
            _run++;
            _moving = false;
        }

        private void Update()
        {
            if (!_moving) return;
            var run = _run;
            var step = speed * Time.deltaTime;
            while (_moving)
            {
                var position = transform.position;
                var way = _points[_next] - position;
                var distance = way.magnitude;
                if (distance > 1e-5f) transform.rotation = Quaternion.LookRotation(way);
                if (distance > step)
                {
                    transform.position = position + way / distance * step;
                    return;
                }
                transform.position = _points[_next];
                step -= distance;
                currentPoint = _next++;
                if (_next >= _points.Length) _moving = false;
                var reached = currentPoint < events.Count ? events[currentPoint] : null;
                if (reached != null) reached.Invoke();
                if (run != _run) return;
            }
        }
    }
}
