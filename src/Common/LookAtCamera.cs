/*
 * Keeps this object turned toward a camera given through SetCameraTsfm; until one is given, Update
 * does nothing.
 */
using UnityEngine;

namespace RENNOTIA.Town.Common
{
    public class LookAtCamera : MonoBehaviour
    {
        private Transform cameraTsfm;
        private bool _isFollowRotate;

        private void Update()
        {
            if (cameraTsfm)
            {
                if (_isFollowRotate)
                {
                    // Follow mode copies the camera's pitch and yaw but keeps this object's own
                    // roll, instead of pointing at the camera's position.
                    transform.rotation = Quaternion.Euler(cameraTsfm.eulerAngles.x, cameraTsfm.eulerAngles.y, transform.eulerAngles.z);
                }
                else
                {
                    transform.LookAt(cameraTsfm.position);
                }
            }
        }

        public void SetCameraTsfm(Transform tsfm, bool isFolowRotate = false)
        {
            _isFollowRotate = isFolowRotate;
            cameraTsfm = tsfm;
        }

        public void SetFollowRotate()
        {
            _isFollowRotate = true;
        }
    }
}
