// Stand-in for Vuforia's VuforiaARController: the AR camera's life. Vuforia counts as initialised and started from
// the frame after an AR camera (VuforiaBehaviour) starts until that camera is destroyed; callbacks registered before
// fire then, callbacks registered while it runs fire at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Vuforia
{
    public class VuforiaARController
    {
        private static readonly VuforiaARController _instance = new VuforiaARController();
        private readonly List<Action> _initialized = new List<Action>();
        private readonly List<Action> _started = new List<Action>();
        private VuforiaBehaviour _camera;

        public static VuforiaARController Instance { get { return _instance; } }

        /// <summary>True while an AR camera runs (a destroyed one compares equal to null).</summary>
        internal bool IsRunning { get { return _camera != null; } }

        public void RegisterVuforiaInitializedCallback(Action callback)
        {
            _initialized.Add(callback);
            if (IsRunning) callback();
        }
        public void UnregisterVuforiaInitializedCallback(Action callback) { _initialized.Remove(callback); }

        public void RegisterVuforiaStartedCallback(Action callback)
        {
            _started.Add(callback);
            if (IsRunning) callback();
        }
        public void UnregisterVuforiaStartedCallback(Action callback) { _started.Remove(callback); }

        internal void CameraRunning(VuforiaBehaviour camera)
        {
            if (camera == null) return;
            _camera = camera;
            foreach (var callback in _initialized.ToList()) callback();
            foreach (var callback in _started.ToList()) callback();
        }

        internal void CameraDestroyed(VuforiaBehaviour camera)
        {
            if (!ReferenceEquals(camera, _camera)) return;
            _camera = null;
            TrackerManager.Instance.Clear();
        }
    }
}
