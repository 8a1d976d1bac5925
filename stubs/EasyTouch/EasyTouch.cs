// Working replacement for EasyTouch's gesture events: the static events src subscribes to, raised by the host or a
// test with EasyTouch.Raise(EasyTouch.EvtType.On_SimpleTap, gesture) (no touch screen is read); touch cameras are kept.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class EasyTouch : MonoBehaviour
    {
        /// <summary>
        /// Only these gesture events exist here; EasyTouch also has others, such as On_DoubleTap
        /// and On_LongTap.
        /// </summary>
        public enum EvtType
        {
            None, On_TouchStart, On_TouchDown, On_TouchUp, On_SimpleTap, On_DragStart, On_Drag, On_DragEnd,
            On_SwipeStart, On_Swipe, On_SwipeEnd, On_TouchStart2Fingers, On_PinchIn, On_PinchOut, On_PinchEnd
        }

        public delegate void TouchStartHandler(Gesture gesture);
        public delegate void TouchDownHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);
        public delegate void SimpleTapHandler(Gesture gesture);
        public delegate void DragStartHandler(Gesture gesture);
        public delegate void DragHandler(Gesture gesture);
        public delegate void DragEndHandler(Gesture gesture);
        public delegate void SwipeStartHandler(Gesture gesture);
        public delegate void SwipeHandler(Gesture gesture);
        public delegate void SwipeEndHandler(Gesture gesture);
        public delegate void TouchStart2FingersHandler(Gesture gesture);
        public delegate void PinchInHandler(Gesture gesture);
        public delegate void PinchOutHandler(Gesture gesture);
        public delegate void PinchEndHandler(Gesture gesture);

        public static event TouchStartHandler On_TouchStart;
        public static event TouchDownHandler On_TouchDown;
        public static event TouchUpHandler On_TouchUp;
        public static event SimpleTapHandler On_SimpleTap;
        public static event DragStartHandler On_DragStart;
        public static event DragHandler On_Drag;
        public static event DragEndHandler On_DragEnd;
        public static event SwipeStartHandler On_SwipeStart;
        public static event SwipeHandler On_Swipe;
        public static event SwipeEndHandler On_SwipeEnd;
        public static event TouchStart2FingersHandler On_TouchStart2Fingers;
        public static event PinchInHandler On_PinchIn;
        public static event PinchOutHandler On_PinchOut;
        public static event PinchEndHandler On_PinchEnd;

        private static readonly List<Camera> _cameras = new List<Camera>();

        /// <summary>Whether swipes are sent even over a picked object (kept; nothing is detected here).</summary>
        public bool alwaysSendSwipe;

        /// <summary>The cameras added with AddCamera, in order.</summary>
        public static IList<Camera> touchCameras { get { return _cameras.AsReadOnly(); } }
        /// <summary>
        /// The guiCam flag is ignored here, unlike EasyTouch, which stores it with the camera.
        /// </summary>
        public static void AddCamera(Camera cam, bool guiCam = false) { if (cam != null && !_cameras.Contains(cam)) _cameras.Add(cam); }
        public static void RemoveCamera(Camera cam) { _cameras.Remove(cam); }

        /// <summary>Raises one gesture event as EasyTouch would; a handler's exception is logged, as Unity does.</summary>
        public static void Raise(EvtType type, Gesture gesture)
        {
            Delegate handlers = null;
            switch (type)
            {
                case EvtType.On_TouchStart: handlers = On_TouchStart; break;
                case EvtType.On_TouchDown: handlers = On_TouchDown; break;
                case EvtType.On_TouchUp: handlers = On_TouchUp; break;
                case EvtType.On_SimpleTap: handlers = On_SimpleTap; break;
                case EvtType.On_DragStart: handlers = On_DragStart; break;
                case EvtType.On_Drag: handlers = On_Drag; break;
                case EvtType.On_DragEnd: handlers = On_DragEnd; break;
                case EvtType.On_SwipeStart: handlers = On_SwipeStart; break;
                case EvtType.On_Swipe: handlers = On_Swipe; break;
                case EvtType.On_SwipeEnd: handlers = On_SwipeEnd; break;
                case EvtType.On_TouchStart2Fingers: handlers = On_TouchStart2Fingers; break;
                case EvtType.On_PinchIn: handlers = On_PinchIn; break;
                case EvtType.On_PinchOut: handlers = On_PinchOut; break;
                case EvtType.On_PinchEnd: handlers = On_PinchEnd; break;
            }
            if (handlers == null) return;
            try { handlers.DynamicInvoke(gesture); }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}
