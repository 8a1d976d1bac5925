/*
 * Extends the default Vuforia trackable handler so other code can subscribe to target found and
 * lost events, each passing the tracked behaviour.
 */
using UnityEngine;
using UnityEngine.Events;
using Vuforia;

namespace RENNOTIA.Town.Vuforia
{
    public class MyTrackableEventHandler : DefaultTrackableEventHandler
    {
        // delegates
        public event TrackableStateChangedEvent OnTargetFound;
        public event TrackableStateChangedEvent OnTargetLost;

        /// <summary>
        /// Subscribers are notified before the base handler reacts to the found target.
        /// </summary>
        protected override void OnTrackingFound()
        {
            if (OnTargetFound != null)
            {
                OnTargetFound(mTrackableBehaviour);
            }

            base.OnTrackingFound();
        }

        /// <summary>
        /// Here the order is reversed: the base handler runs first, then subscribers are notified.
        /// </summary>
        protected override void OnTrackingLost()
        {
            base.OnTrackingLost();
            if (OnTargetLost != null)
            {
                OnTargetLost(mTrackableBehaviour);
            }
        }
    }
}
