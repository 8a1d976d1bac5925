// Stand-in for Vuforia's sample DefaultTrackableEventHandler: in Start it registers with the TrackableBehaviour of its
// object; a found status calls OnTrackingFound, any other OnTrackingLost. The sample shows or hides the target's
// content there; nothing is drawn here, so the base versions do nothing.
using UnityEngine;

namespace Vuforia
{
    public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {
        protected TrackableBehaviour mTrackableBehaviour;

        protected virtual void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour) mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }

        protected virtual void OnDestroy()
        {
            if (mTrackableBehaviour) mTrackableBehaviour.UnregisterTrackableEventHandler(this);
        }

        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
        {
            if (TrackableBehaviour.IsFound(newStatus)) OnTrackingFound();
            else OnTrackingLost();
        }

        protected virtual void OnTrackingFound() { }
        protected virtual void OnTrackingLost() { }
    }
}
