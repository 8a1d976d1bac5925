/*
 * Keeps one VoidARDynamicEvent per event name and invokes it with a VoidAREventData holding the
 * name, this dispatcher and an optional payload. Listeners are added per name, and the event is
 * created on first use. The entry is dropped once its listener count returns to zero, and
 * dispatching a name with no entry does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RENNOTIA.Town.VoidAR
{
    public class VoidAREventDispatcher : MonoBehaviour
    {
        private readonly Dictionary<string, VoidARDynamicEvent> _events =
            new Dictionary<string, VoidARDynamicEvent>();

        public void AddEventListener(string eventName, UnityAction<VoidAREventData> listener)
        {
            VoidARDynamicEvent events = null;
            if (_events.TryGetValue(eventName, out events))
            {
                events.AddEventListener(listener);
                return;
            }
            events = new VoidARDynamicEvent();
            events.AddEventListener(listener);
            _events.Add(eventName, events);
        }

        public void DispatchEvent(string eventName)
        {
            DispatchEvent(eventName, null);
        }

        public void DispatchEvent(string eventName, object data)
        {
            VoidARDynamicEvent events = null;
            if (_events.TryGetValue(eventName, out events))
            {
                events.Invoke(new VoidAREventData(eventName, this, data));
            }
        }

        public void RemoveEventListener(string eventName, UnityAction<VoidAREventData> listener)
        {
            VoidARDynamicEvent events = null;
            if (_events.TryGetValue(eventName, out events))
            {
                // Dropping the entry at zero means a later AddEventListener for this name starts a
                // fresh event with a count of 1.
                if (events.RemoveEventListener(listener) == 0)
                {
                    _events.Remove(eventName);
                }
            }
        }
    }
}
