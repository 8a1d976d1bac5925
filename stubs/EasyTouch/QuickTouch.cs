// Working replacement for EasyTouch's QuickTouch component: while enabled it listens to the touch event of its
// actionTriggering and raises onTouch when the gesture picked its object, else onTouchNotOverMe.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>
    /// QuickTouch in EasyTouch derives from QuickBase and has picking and multi-touch options; this
    /// class has none of those settings.
    /// </summary>
    public class QuickTouch : MonoBehaviour
    {
        public enum ActionTriggering { Start, Down, Up }

        [Serializable] public class OnTouch : UnityEvent<Gesture> { }
        [Serializable] public class OnTouchNotOverMe : UnityEvent<Gesture> { }

        public ActionTriggering actionTriggering;
        public OnTouch onTouch = new OnTouch();
        public OnTouchNotOverMe onTouchNotOverMe = new OnTouchNotOverMe();

        private void OnEnable()
        {
            EasyTouch.On_TouchStart += HandleStart;
            EasyTouch.On_TouchDown += HandleDown;
            EasyTouch.On_TouchUp += HandleUp;
        }

        private void OnDisable()
        {
            EasyTouch.On_TouchStart -= HandleStart;
            EasyTouch.On_TouchDown -= HandleDown;
            EasyTouch.On_TouchUp -= HandleUp;
        }

        private void HandleStart(Gesture gesture) { Handle(ActionTriggering.Start, gesture); }
        private void HandleDown(Gesture gesture) { Handle(ActionTriggering.Down, gesture); }
        private void HandleUp(Gesture gesture) { Handle(ActionTriggering.Up, gesture); }

        private void Handle(ActionTriggering trigger, Gesture gesture)
        {
            if (trigger != actionTriggering) return;
            if (gesture.pickedObject == gameObject) onTouch.Invoke(gesture);
            else onTouchNotOverMe.Invoke(gesture);
        }
    }
}
