/*
 * Turns UI button pointer events into string-press events. In Awake, each child Button gets its
 * own EventTrigger with pointer-down and pointer-up entries, and each button has a ButtonPressed
 * record in btnPresseds. Down and up set the record and raise OnButtonDown or OnButtonUp. Update
 * then raises OnButtonTouched every frame for each button still held. In every event the
 * zero-based string index is passed as the sender.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace RENNOTIA.Town.RhythmGirl
{
    public class TouchButton : MonoBehaviour
    {
        public List<ButtonPressed> btnPresseds = new List<ButtonPressed>();
        private Button[] buttons;
        public EventHandler OnButtonDown;
        public EventHandler OnButtonTouched;
        public EventHandler OnButtonUp;

        void Awake()
        {
            buttons = GetComponentsInChildren<Button>();
            for (int i = 0; i < buttons.Length; i++)
            {
                int btnIndex;
                Button btn = buttons[i];
                // A name like "StringButton_3" gives 3 and index 2. A name with no parsable number
                // leaves btnIndex at 0, which gives index -1.
                int.TryParse(btn.name.Replace("StringButton_", string.Empty), out btnIndex);
                btnPresseds.Add(new ButtonPressed()
                {
                    Index = btnIndex-1,
                    IsPressed = false
                });
                EventTrigger trigger = btn.gameObject.GetComponent<EventTrigger>();
                if (trigger == null)
                {
                    trigger = btn.gameObject.AddComponent<EventTrigger>();
                }

                // The trigger list is replaced, not appended to, so any entries the EventTrigger
                // already had are dropped.
                trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();

                EventTrigger.Entry pointerDownEnt = new EventTrigger.Entry();
                pointerDownEnt.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
                pointerDownEnt.callback = new EventTrigger.TriggerEvent();
                UnityEngine.Events.UnityAction<BaseEventData> onPointerDown = arg0 =>
                {
                    // Find returns the first record with this index. If two buttons parse to the
                    // same number, both toggle that one record.
                    var btnPressed = btnPresseds.Find(x => x.Index == btnIndex-1);
                    btnPressed.IsPressed = true;
                    if (OnButtonDown != null)
                    {
                        OnButtonDown(btnIndex-1, EventArgs.Empty);
                    }
                };
                pointerDownEnt.callback.AddListener(onPointerDown);

                trigger.triggers.Add(pointerDownEnt);

                EventTrigger.Entry pointerUpEnt = new EventTrigger.Entry();
                pointerUpEnt.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
                pointerUpEnt.callback = new EventTrigger.TriggerEvent();
                UnityEngine.Events.UnityAction<BaseEventData> onPointerUp = arg0 =>
                 {
                     var btnPressed = btnPresseds.Find(x => x.Index == btnIndex-1);
                     btnPressed.IsPressed = false;
                     if (OnButtonUp != null)
                     {
                         OnButtonUp(btnIndex-1, EventArgs.Empty);
                     }
                 };
                pointerUpEnt.callback.AddListener(onPointerUp);

                trigger.triggers.Add(pointerUpEnt);
            }
        }

        void Update()
        {
            // A held button raises OnButtonTouched once per frame for as long as it is pressed,
            // not once per press.
            for (int i = 0; i < btnPresseds.Count; i++)
            {
                if (btnPresseds[i].IsPressed)
                {
                    if (OnButtonTouched != null)
                    {
                        OnButtonTouched(btnPresseds[i].Index, EventArgs.Empty);
                    }
                }
            }
        }
    }

    public class ButtonPressed
    {
        public bool IsPressed;
        public int Index;
    }
}
