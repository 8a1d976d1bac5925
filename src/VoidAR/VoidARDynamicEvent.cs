/*
 * UnityEvent carrying VoidAREventData that counts listeners added and removed through its own
 * methods, so the dispatcher can tell when the count returns to zero.
 */
using System;
using UnityEngine.Events;

namespace RENNOTIA.Town.VoidAR
{
    [Serializable]
    public class VoidARDynamicEvent : UnityEvent<VoidAREventData>
    {
        private int count;

        public void AddEventListener(UnityAction<VoidAREventData> listener)
        {
            AddListener(listener);
            count++;
        }

        public int RemoveEventListener(UnityAction<VoidAREventData> listener)
        {
            RemoveListener(listener);
            count--;
            return count;
        }
    }
}
