using RENNOTIA.Town.GameCalabash;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace RENNOTIA.Town.GameCalabash
{
    public class CalabashUIControll : MonoBehaviour
    {
        /// <summary>
        /// Each call appends a new PointerDown entry to the given object, so registering the same
        /// action twice makes it fire twice per press.
        /// </summary>
        public void AddPointerDownListen(GameObject obj, UnityAction<BaseEventData> action)
        {
            // Reuses an existing EventTrigger so earlier entries on that object are kept.
            EventTrigger trigger = obj.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = obj.AddComponent<EventTrigger>();
            }
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback = new EventTrigger.TriggerEvent();
            entry.callback.AddListener(action);
            trigger.triggers.Add(entry);
        }

        /// <summary>
        /// The same on this component's own GameObject.
        /// </summary>
        public void AddPointerDownListen(UnityAction<BaseEventData> action)
        {
            AddPointerDownListen(gameObject, action);
        }
    }
}
