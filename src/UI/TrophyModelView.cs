/*
 * Places and turns a trophy model in an AR view. UpdateAdjust casts a ray from the centre of
 * ARCamera's view and eases TrackerPoint toward where the ray strikes the tracker plane. When
 * IsLookAtCamera is set, it also turns the point toward the camera about its own vertical axis.
 * While the component is enabled, it listens to EasyTouch gestures: one-finger swipes spin
 * ModelParent and pinches scale it. The tracker plane and point are hidden as soon as injection
 * runs.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.UI
{
    public class TrophyModelView : MonoBehaviour
    {
        /// <summary>
        /// Supplies the centre ray for UpdateAdjust and the position TrackerPoint turns toward.
        /// </summary>
        public Camera ARCamera;
        public GameObject MarkerlessTracker;
        public GameObject TrackerPoint;
        public GameObject TrackerPlane;
        public Collider TrackerPlaneCollider;
        public Transform ModelParent;

        /// <summary>
        /// When true, each UpdateAdjust call also turns TrackerPoint toward the camera.
        /// </summary>
        public bool IsLookAtCamera = true;

        public float LocateLerpFactor = 5f;
        
        /// <summary>
        /// Converts pinch distance into scale change; see HandlePinchIn for a worked value.
        /// </summary>
        public float ZoomFactor = 0.1f;

        /// <summary>
        /// Scratch vector reused by UpdateAdjust to rebuild the point's Euler angles.
        /// </summary>
        private Vector3 _tempEuler = Vector3.zero;

        [Inject]
        private void Construct()
        {
            HideAll();
        }

        public void HideAll()
        {
            TrackerPlane.SetActive(false);
            TrackerPoint.SetActive(false);
        }

        public void UpdateAdjust()
        {
            // Viewport point (0.5, 0.5) is the centre of the camera's view, so the point follows
            // whatever the camera is aimed at; hits farther than 100 units are not found.
            var ray = ARCamera.ViewportPointToRay(new Vector2(0.5f, 0.5f));
            RaycastHit hit;
            Physics.Raycast(ray, out hit, 100f);

            // A miss leaves hit at its default with no collider, so the point keeps its place;
            // hits on any collider other than the tracker plane are ignored too.
            if (hit.collider == TrackerPlaneCollider)
            {
                // Lerp with Time.deltaTime * LocateLerpFactor eases toward the hit; at 60 fps and
                // factor 5 each frame covers about 8% of the remaining distance. hit.point is in
                // world space, and so is the position it sets.
                TrackerPoint.transform.position = Vector3.Lerp(TrackerPoint.transform.position, hit.point,
                    Time.deltaTime * LocateLerpFactor);
            }

            if (IsLookAtCamera)
            {
                // The local x and z angles are saved before the look-at and restored after it, so
                // of the look-at rotation only the turn about the local y axis is kept.
                var tempX = TrackerPoint.transform.localEulerAngles.x;
                var tempZ = TrackerPoint.transform.localEulerAngles.z;

                var targetForward = Vector3.zero;
                targetForward = (ARCamera.transform.position - TrackerPoint.transform.position).normalized;
                // Forward is assigned only when it differs, so nothing is rewritten while the
                // camera and the point keep their relative positions.
                if (TrackerPoint.transform.forward != targetForward)
                {
                    TrackerPoint.transform.forward = targetForward;
                }

                // Example: saved x 0 and z 0 with a look-at yaw of 90 give a rotation of (0, 90,
                // 0), whatever pitch the look-at produced.
                _tempEuler.Set(tempX, TrackerPoint.transform.localEulerAngles.y, tempZ);
                TrackerPoint.transform.localRotation = Quaternion.Euler(_tempEuler);
            }
        }

        private void OnEnable()
        {
            // EasyTouch events are reached through the class, so they outlive this component; each
            // handler added here is removed in OnDisable, otherwise a disabled view would keep
            // reacting to gestures.
            EasyTouch.On_TouchStart2Fingers += HandleTouchStart2Fingers;
            EasyTouch.On_PinchIn += HandlePinchIn;
            EasyTouch.On_PinchOut += HandlePinchOut;
            EasyTouch.On_PinchEnd += HandlePinchEnd;
            
            EasyTouch.On_SwipeStart += HandleSwipeStart;
            EasyTouch.On_Swipe += HandleSwipe;
            EasyTouch.On_SwipeEnd += HandleSwipeEnd;
        }
        
        private void OnDisable()
        {
            EasyTouch.On_TouchStart2Fingers -= HandleTouchStart2Fingers;
            EasyTouch.On_PinchIn -= HandlePinchIn;
            EasyTouch.On_PinchOut -= HandlePinchOut;
            EasyTouch.On_PinchEnd -= HandlePinchEnd;
            
            EasyTouch.On_SwipeStart -= HandleSwipeStart;
            EasyTouch.On_Swipe -= HandleSwipe;
            EasyTouch.On_SwipeEnd -= HandleSwipeEnd;
        }

        /// <summary>
        /// The start, each move and the end of a swipe all rotate the model by that event's finger
        /// movement, so no movement is lost between phases.
        /// </summary>
        private void HandleSwipeStart(Gesture gesture)
        {
            // Only one-finger swipes rotate, so the fingers of a pinch do not also spin the model.
            if (gesture.touchCount == 1)
            {
                RotateModel(gesture);
            }
        }

        private void HandleSwipe(Gesture gesture)
        {
            if (gesture.touchCount == 1)
            {
                RotateModel(gesture);
            }
        }

        private void HandleSwipeEnd(Gesture gesture)
        {
            if (gesture.touchCount == 1)
            {
                RotateModel(gesture);
            }
        }
        
        private void HandleTouchStart2Fingers(Gesture gesture)
        {
            
        }

        private void HandlePinchIn(Gesture gesture)
        {
            // Example: deltaTime 0.02, deltaPinch 20 and ZoomFactor 0.1 give 0.04, so a scale of 1
            // becomes 0.96 on every axis as the fingers close.
            float zoomFactor = Time.deltaTime * gesture.deltaPinch * ZoomFactor;
            var scale = ModelParent.localScale;
            // Each axis is clamped to 0.1 through 10 on its own, so the model can neither vanish
            // nor grow without bound.
            ModelParent.localScale = new Vector3(Mathf.Clamp(scale.x - zoomFactor, 0.1f, 10f),
                Mathf.Clamp(scale.y - zoomFactor, 0.1f, 10f),
                Mathf.Clamp(scale.z - zoomFactor, 0.1f, 10f));
        }
        
        private void HandlePinchOut(Gesture gesture)
        {
            // Same amount as in HandlePinchIn, but added, so the model grows; a scale of 9.98 plus
            // 0.04 is held at 10.
            float zoomFactor = Time.deltaTime * gesture.deltaPinch * ZoomFactor;
            var scale = ModelParent.localScale;
            ModelParent.localScale = new Vector3(Mathf.Clamp(scale.x + zoomFactor, 0.1f, 10f),
                Mathf.Clamp(scale.y + zoomFactor, 0.1f, 10f),
                Mathf.Clamp(scale.z + zoomFactor, 0.1f, 10f));
        }
        
        private void HandlePinchEnd(Gesture gesture)
        {
        }

        private void RotateModel(Gesture gesture)
        {
            // Horizontal finger movement turns the model about its own up axis; the minus sign
            // makes a rightward drag turn it clockwise when seen from above.
            ModelParent.Rotate(-Vector3.up * gesture.deltaPosition.x);
        }
    }
}
