/*
 * Marker component for one image target. It enables or disables its child renderers, colliders and
 * tracking components as the agent reports the target found or lost, and dispatches FindEvent or
 * LostEvent with its key when that changes. It starts inactive after injection, and its own mesh
 * renderer is hidden while playing.
 */
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.VoidAR
{
    public class VoidARImageTarget : VoidAREventDispatcher, IVoidARMarker
    {
        public class Factory : Factory<VoidARImageTarget>
        {}
        private bool _markerActive;
        private string _key;

        [Inject]
        void Construct()
        {
            if (Application.isPlaying)
            {
                var mesh = GetComponent<MeshRenderer>();
                if(mesh != null)
                    mesh.enabled = false;
            } 
            _markerActive = false;
            EnableTargets(_markerActive);
        }

        public bool GetActive()
        {
            return _markerActive;
        }

        public string GetKey()
        {
            return _key;
        }

        /// <summary>
        /// Only a change does any work, so repeated calls with the same value dispatch nothing; for
        /// example, true, true, false sends FindEvent and then LostEvent.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value != _markerActive)
            {
                EnableTargets(value);
                string e = value == false ? VoidAREventData.LostEvent : VoidAREventData.FindEvent;
                DispatchEvent(e, _key);
                _markerActive = value;
            }
        }

        public void SetKey(string key)
        {
            _key = key;
        }

        /// <summary>
        /// Inactive children are included. The renderer on this object itself is skipped, leaving
        /// it as Construct set it.
        /// </summary>
        private void EnableTargets(bool enabled)
        {
            var colliders = GetComponentsInChildren<Collider>(true);
            var arTrackes = GetComponentsInChildren<IVoidARTracking>(true);
            var renderers = GetComponentsInChildren<Renderer>(true);
            foreach (var rd in renderers)
            {
                if(rd.gameObject == gameObject)
                    continue;
                rd.enabled = enabled;
            }

            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = enabled;
            }

            for (int i = 0; i < arTrackes.Length; i++)
            {
                arTrackes[i].SetActive(enabled);
            }
        }
    }
}
