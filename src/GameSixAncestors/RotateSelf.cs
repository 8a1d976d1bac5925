/*
 * Spins the object about its own up axis by rotationSpeed degrees (1) each frame while StartRotate
 * has switched it on and StopRotate has not; the rate is per frame, so it follows the frame rate.
 */
using UnityEngine;

namespace RENNOTIA.Town.GameSixAncestors
{
    public class RotateSelf : MonoBehaviour
    {
        private bool isRotateAvailable;

        private float rotationSpeed = 1f;

        // Update is called once per frame
        void Update()
        {
            if (isRotateAvailable)
            {
                transform.Rotate(Vector3.up * rotationSpeed);
            }
        }

        public void StartRotate()
        {
            isRotateAvailable = true;
        }

        public void StopRotate()
        {
            isRotateAvailable = false;
        }
    }
}
