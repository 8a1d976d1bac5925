// Stand-in for Vuforia's TrackableBehaviour and ImageTargetBehaviour (with Trackable and ITrackableEventHandler): a
// target of the camera's dataset; its status changes when the camera finds or loses it (VuforiaStandIn), and its
// registered handlers hear of each change.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public interface Trackable
    {
        int ID { get; }
        string Name { get; }
    }

    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND = -1, UNKNOWN = 0, UNDEFINED = 1, DETECTED = 2, TRACKED = 3, EXTENDED_TRACKED = 4, NO_POSE = 5 }

        private sealed class Target : Trackable
        {
            public int ID { get; set; }
            public string Name { get; set; }
        }

        private readonly List<ITrackableEventHandler> _handlers = new List<ITrackableEventHandler>();
        private Target _target;
        private Status _status = Status.UNKNOWN;

        public string TrackableName { get { return _target == null ? string.Empty : _target.Name; } }
        public Trackable Trackable { get { return _target; } }
        public Status CurrentStatus { get { return _status; } }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (!_handlers.Contains(handler)) _handlers.Add(handler);
        }
        public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler) { return _handlers.Remove(handler); }

        internal void SetTarget(string name, int id) { _target = new Target { ID = id, Name = name }; }

        internal static bool IsFound(Status status)
        {
            return status == Status.DETECTED || status == Status.TRACKED || status == Status.EXTENDED_TRACKED;
        }

        /// <summary>
        /// Here a seen target only ever goes to TRACKED, the single found state this stub reports,
        /// while real Vuforia can also report EXTENDED_TRACKED when extended tracking holds a
        /// target out of view.
        /// </summary>
        internal void Track() { SetStatus(Status.TRACKED); }
        internal void Lose() { if (IsFound(_status)) SetStatus(Status.NOT_FOUND); }

        private void SetStatus(Status status)
        {
            if (status == _status) return;
            var previous = _status;
            _status = status;
            foreach (var handler in _handlers.ToList())
            {
                try { handler.OnTrackableStateChanged(previous, status); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour { }
}
