/*
 * Lets the user rotate and scale the model under AnimalParent with EasyTouch gestures. One-finger
 * swipes spin it about the world up axis, and pinches grow or shrink its local scale within a
 * fixed range. Handlers are attached to EasyTouch's static events while the component is enabled.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace RENNOTIA.Town.UI
{
    public class ModelControlPresenter : MonoBehaviour
    {
        public Transform AnimalParent;

        void OnEnable()
        {
            // Subscribed in OnEnable and removed in OnDisable, so gestures act only while enabled
            // and the static events do not keep references to a disabled or destroyed component.
            EasyTouch.On_TouchStart2Fingers += HandleTouchStart2Fingers;
            EasyTouch.On_PinchIn += HandlePinchIn;
            EasyTouch.On_PinchOut += HandlePinchOut;
			EasyTouch.On_PinchEnd+=HandlePinchEnd;	
            //one finger swipe
            EasyTouch.On_SwipeStart += HandleSwipeStart;
			EasyTouch.On_Swipe+=HandleSwipe;
			EasyTouch.On_SwipeEnd+=HandleSwipeEnd;
        }

        void OnDisable()
        {
            EasyTouch.On_TouchStart2Fingers -= HandleTouchStart2Fingers;
			EasyTouch.On_PinchIn -=HandlePinchIn;
			EasyTouch.On_PinchOut -=HandlePinchOut;
			EasyTouch.On_PinchEnd-=HandlePinchEnd;	
			//one finger swipe
			EasyTouch.On_SwipeStart-= HandleSwipeStart;
			EasyTouch.On_Swipe-=HandleSwipe;
			EasyTouch.On_SwipeEnd-=HandleSwipeEnd;
        }

        void HandleSwipeStart(Gesture gesture)
        {
            // Only single-touch swipes rotate. Start, move and end all apply the frame's
            // horizontal delta, so no motion is dropped.
            if (gesture.touchCount == 1)
            {
                RotateModel(gesture);
            }
        }

        void HandleSwipe(Gesture gesture)
        {
            if (gesture.touchCount == 1)
            {
                RotateModel(gesture);
            }
        }

        void HandleSwipeEnd(Gesture gesture)
        {
            if (gesture.touchCount == 1)
            {
                RotateModel(gesture);
            }
        }

        void HandleTouchStart2Fingers(Gesture gesture)
        {
        }

        void HandlePinchIn(Gesture gesture)
        {
            // Example: deltaPinch 30 and deltaTime 0.02 give a delta of 0.6, so a scale of 1
            // becomes 0.4 here.
            float delta = Time.deltaTime * gesture.deltaPinch;
            Vector3 scale = AnimalParent.localScale;
            // The same amount is subtracted from each axis, and each axis is clamped to 0.1–10 on
            // its own.
            AnimalParent.localScale = new Vector3(Mathf.Clamp(scale.x - delta, 0.1f, 10), Mathf.Clamp(scale.y - delta, 0.1f, 10), Mathf.Clamp(scale.z - delta, 0.1f, 10));
        }

        void HandlePinchOut(Gesture gesture)
        {
            float delta = Time.deltaTime * gesture.deltaPinch;
            Vector3 scale = AnimalParent.localScale;
            // Mirror of pinch-in: a delta of 0.6 takes a scale of 1 to 1.6, capped at 10 per axis.
            AnimalParent.localScale = new Vector3(Mathf.Clamp(scale.x + delta, 0.1f, 10), Mathf.Clamp(scale.y + delta, 0.1f, 10), Mathf.Clamp(scale.z + delta, 0.1f, 10));
        }

        void HandlePinchEnd(Gesture gesture)
        {
			
        }

		
		void RotateModel(Gesture gesture)
		{	
			//Attention :  minus to have rotation inverted
			AnimalParent.Rotate(-Vector3.up * gesture.deltaPosition.x,Space.World); // verticaly
		}
        
    }
}
