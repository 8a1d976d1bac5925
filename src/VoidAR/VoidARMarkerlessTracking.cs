/*
 * Keeps an active flag and the last tracking state code (-1 until first updated), and dispatches a
 * find or lost event each time the flag is set.
 */
using UnityEngine;

namespace RENNOTIA.Town.VoidAR
{
	public class VoidARMarkerlessTracking : VoidAREventDispatcher, IVoidARTracking
	{
		private bool _isActive;
		private int _lastState = -1;

		public bool GetActive ()
		{
			return this._isActive;
		}

		public int GetTrackingState ()
		{
			return this._lastState;
		}

		public void SetActive (bool value)
		{
			this._isActive = value;
			this.DispatchEvent(!value ? VoidAREventData.LostEvent : VoidAREventData.FindEvent);
		}

		public void UpdateTracking (int stateCode)
		{
			this._lastState = stateCode;
		}
	}
}
