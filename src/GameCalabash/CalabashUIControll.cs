using RENNOTIA.Town.GameCalabash;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace RENNOTIA.Town.GameCalabash
{
    public class CalabashUIControll : MonoBehaviour
    {
        /// <summary>
        /// The object argument is ignored; the listener is always attached to this component's own
        /// GameObject.
        /// </summary>
        public void AddPointerDownListen(GameObject objName, UnityAction<BaseEventData> action)
        {
            GameObject obj = objName;
            AddPointerDownListen(action);
        }

        /// <summary>
        /// Each call appends a new PointerDown entry, so registering the same action twice makes it
        /// fire twice per press.
        /// </summary>
        public void AddPointerDownListen(UnityAction<BaseEventData> action)
        {
            // Reuses an existing EventTrigger so earlier entries on this object are kept.
            EventTrigger trigger = gameObject.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<EventTrigger>();
            }
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback = new EventTrigger.TriggerEvent();
            entry.callback.AddListener(action);
            trigger.triggers.Add(entry);
        }
    }
}
