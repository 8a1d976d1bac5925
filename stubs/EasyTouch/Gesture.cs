// Working replacement for EasyTouch's Gesture: the data of one touch gesture, filled in by whoever raises the event.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public int fingerIndex;
        public int touchCount = 1;
        /// <summary>Screen position of the touch, in pixels.</summary>
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaPinch;
        public GameObject pickedObject;
        public Camera pickedCamera;

        /// <summary>The touch position at depth z in front of the picked camera (else the main camera).</summary>
        public Vector3 GetTouchToWorldPoint(float z)
        {
            var cam = pickedCamera != null ? pickedCamera : Camera.main;
            var screen = new Vector3(position.x, position.y, z);
            return cam != null ? cam.ScreenToWorldPoint(screen) : screen;
        }
    }
}
