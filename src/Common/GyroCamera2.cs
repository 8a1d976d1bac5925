/*
 * Drives this object's local rotation from the device gyroscope, measured against the device pose
 * and camera heading captured at Start, plus a yaw offset taken from the compass. AttachGyro fills
 * baseOrientation, calibration and cameraBase and then folds them into referanceRotation. Update
 * combines that with the live attitude each frame and eases toward the result. SetGyroEnable
 * switches the sensors and, on iPhone or on Android after the first counted open, starts a
 * coroutine that averages compass headings into fixedQuaternion, which Update applies outermost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using RENNOTIA.Town.Services;

namespace RENNOTIA.Town.Common
{
    /// <summary>
    /// Simple Gyroscope Camera
    /// </summary>
    public class GyroCamera2 : MonoBehaviour
    {
        /// <summary>
        /// This is the fraction of the remaining angle that Slerp closes each frame. A 10° gap
        /// shrinks to 8° after one frame and to about 1.07° after ten (0.8^10), so the easing speed
        /// depends on frame rate.
        /// </summary>
        private const float lowPassFilterFactor = 0.2f;

        private bool gyroEnabled = true;

        // The gyroscope is right-handed.  Unity is left handed.
        // Make the necessary change to the camera.
        private readonly Quaternion baseIdentity = Quaternion.Euler(90, 0, 0);

        private readonly Quaternion landscapeRight = Quaternion.Euler(0, 0, 90);

        private readonly Quaternion landscapeLeft = Quaternion.Euler(0, 0, -90);

        private readonly Quaternion upsideDown = Quaternion.Euler(0, 0, 180);

        private Quaternion cameraBase = Quaternion.identity;
        private Quaternion calibration = Quaternion.identity;
        private Quaternion baseOrientation = Quaternion.Euler(90, 0, 0);
        //webcam可能是非90度方向，旋转度值为webcam->unityOrientation  为_orientation的反向旋转，这次被方向转换抵消掉
        private Quaternion baseOrientationRotationFix = Quaternion.identity;
        // gps_rotation = referanceRotation * device_camera_rotation(已取反)
        private Quaternion referanceRotation = Quaternion.identity;
        private Quaternion fixedQuaternion = Quaternion.identity;

        private IManifestService _manifestService;

        [Inject]
        private void Construct(IManifestService manifestService)
        {
            _manifestService = manifestService;
        }

        private void Start()
        {
            AttachGyro();
        }

        protected void Update()
        {
            if (!gyroEnabled)
            {
                return;
            }

            // Order of the terms: the attitude is rebased by referanceRotation, then converted to
            // Unity handedness, then set on the camera's starting heading, and finally turned by
            // the compass yaw.
            transform.localRotation = Quaternion.Slerp(transform.localRotation, fixedQuaternion * cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * GetRotFix()), lowPassFilterFactor);
        }

        /// <summary>
        /// 配置陀螺仪
        /// </summary>
        private void AttachGyro()
        {
            gyroEnabled = true;

            //重置
            ResetBaseOrientation();

            UpdateCalibration(true);

            UpdateCameraBaseRotation(true);

            // This uses the values set by the three calls above, so it must run last.
            RecalculateReferenceRotation();

        }

        private void DetachGyro()
        {
            gyroEnabled = false;
        }

        private void UpdateCalibration(bool onlyHorizontal)
        {
            if (onlyHorizontal)
            {
                // The z component is dropped so only the x–y part of the device direction is kept.
                // A direction lying purely along z leaves a zero vector and falls back to
                // identity.
                var fromDevice = Input.gyro.attitude * -Vector3.forward;
                var fromDeviceZeroY = fromDevice;
                fromDeviceZeroY.z = 0;
                if (fromDeviceZeroY == Vector3.zero)
                {
                    calibration = Quaternion.identity;
                }
                else
                {
                    calibration = Quaternion.FromToRotation(baseOrientationRotationFix * Vector3.up, fromDeviceZeroY);
                }
            }
            else
            {
                //获取陀螺仪姿态信息//角度
                calibration = Input.gyro.attitude;
            }
        }

        // Update the camera base rotation
        private void UpdateCameraBaseRotation(bool onlyHorizontal)
        {
            if (onlyHorizontal)
            {
                // Camera forward is flattened onto the horizontal plane. Looking straight up or
                // down leaves a zero vector, so the base falls back to identity.
                var fromCamera = transform.forward;
                fromCamera.y = 0;
                if (fromCamera == Vector3.zero)
                {
                    cameraBase = Quaternion.identity;
                }
                else
                {
                    cameraBase = Quaternion.FromToRotation(Vector3.forward, fromCamera);
                }
            }
            else
            {
                cameraBase = transform.rotation;
            }
        }

        // Convert the rotation from right handed to left handed
        private static Quaternion ConvertRotation(Quaternion q)
        {
            // Because q and -q are the same rotation, this equals negating x and y, which mirrors
            // the rotation through the z axis.
            return new Quaternion(q.x, q.y, -q.z, -q.w);
        }

        private Quaternion GetRotFix()
        {
            return Quaternion.identity;
        }

        private void ResetBaseOrientation()
        {
            baseOrientationRotationFix = GetRotFix();
            baseOrientation = baseOrientationRotationFix * baseIdentity;
        }

        private void RecalculateReferenceRotation()
        {
            referanceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);
        }

        public void SetGyroEnable(bool isEnable)
        {
            if (isEnable)
            {
                // iPhone always samples the compass. Android does so only once ArLookOpenCount is
                // non-zero, and that counter grows on every enable on any platform.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Input.gyro.enabled = false;
                    Input.compass.enabled = true;
                    StartCoroutine(IESetGyroEnable());
                }
                else if (Application.platform == RuntimePlatform.Android && _manifestService.ArLookOpenCount != 0)
                {
                    Input.gyro.enabled = false;
                    Input.compass.enabled = true;
                    StartCoroutine(IESetGyroEnable());
                }

                _manifestService.ArLookOpenCount += 1;
            }

            // Whatever the branches above set, both sensors end in the state given by isEnable, so
            // an enable leaves the compass on while the coroutine reads headings.
            Input.compass.enabled = isEnable;
            Input.gyro.enabled = isEnable;
        }

        private IEnumerator IESetGyroEnable()
        {
            // A heading of exactly 0 counts as no reading yet, so the loop waits frame by frame
            // for any other value.
            while(Input.compass.magneticHeading == 0.0f)
            {
                yield return new WaitForEndOfFrame();
            }

            int valueCount= 10;
            List<float> values = new List<float>();
            for(int i = 0; i < valueCount; i++)
            {
                //器上报的值是磁北偏日区夹角，0~360，顺时针
                float everyValue = ((Input.compass.magneticHeading) + 360) % 360;
                values.Add(Input.compass.magneticHeading);
                yield return new WaitForEndOfFrame();
            }

            // Ten per-frame samples are sorted, the two lowest and two highest dropped, and the
            // middle six averaged as directions, so headings either side of north average to
            // north rather than south.
            values.Sort();

            values.RemoveRange(0, 2);
            values.RemoveRange(values.Count - 2,2);

            // This gives a yaw between -180 and 180. For example, three readings at 80 and three
            // at 100 have cosines summing to 0, giving 90.
            float resultValue = Mathf.Atan2(values.Sum(v => Mathf.Sin(v * Mathf.Deg2Rad)), values.Sum(v => Mathf.Cos(v * Mathf.Deg2Rad))) * Mathf.Rad2Deg;

            fixedQuaternion = Quaternion.Euler(0, resultValue, 0);
        }
    }
}
