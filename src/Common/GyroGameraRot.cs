/*
 * Sets this object's rotation straight from the gyroscope attitude every frame while the gyroscope
 * is supported and enabled, with no smoothing.
 */
using UnityEngine;


namespace RENNOTIA.Town.Common
{
    public class GyroGameraRot : MonoBehaviour
    {
        private bool _isGyroSupport = false;
        private Gyroscope _gyroscope;

        private void Awake()
        {
            _isGyroSupport = SystemInfo.supportsGyroscope;
            Debug.Log("isGyroSupport:" + _isGyroSupport);
            _gyroscope = Input.gyro;
        }

        private void Update()
        {
            if(_isGyroSupport && _gyroscope.enabled)
            {
                Vector3 rot = _gyroscope.attitude.eulerAngles;
                // Negating the x and y Euler angles mirrors the attitude through the z axis; the
                // 90° turn about the local right axis is applied after it.
                rot = new Vector3(-rot.x, -rot.y, rot.z);
                transform.eulerAngles = rot;
                transform.Rotate(Vector3.right * 90);
            }
        }

        public void SetGyroEnable(bool isEnable)
        {
            if (_isGyroSupport)
            {
                _gyroscope.enabled = isEnable;
            }
        }
    }

}
