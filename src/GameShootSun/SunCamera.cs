/*
 * Turns the attached camera from the device gyroscope. On Start it records a calibration from the
 * current attitude and the camera's horizontal heading. Each frame it eases the camera toward that
 * base heading combined with the calibrated attitude. SetGyroEnable switches the gyro on or off,
 * and on iPhone also turns the parent toward magnetic north once the compass reports a heading.
 */
using System.Collections;
using UnityEngine;

namespace RENNOTIA.Town.GameShootSun
{
    public class SunCamera : MonoBehaviour
    {
        /// <summary>
        /// Share of the remaining angle that the Slerp in Update covers each frame. After three
        /// frames the camera has closed 1 - 0.8^3, about 49%, of a fixed gap. The step is per
        /// frame, not per second.
        /// </summary>
        private const float lowPassFilterFactor = 0.2f;
        private bool gyroEnabled = true;
        private readonly Quaternion baseIdentity = Quaternion.Euler(90, 0, 0);
        private readonly Quaternion landscapeRight = Quaternion.Euler(0, 0, 90);
        private readonly Quaternion landscapeLeft = Quaternion.Euler(0, 0, -90);
        private readonly Quaternion upsideDown = Quaternion.Euler(0, 0, 180);

        private Quaternion cameraBase = Quaternion.identity;
        private Quaternion calibration = Quaternion.identity;
        private Quaternion baseOrientation = Quaternion.Euler(90, 0, 0);
        private Quaternion baseOrientationRotationFix = Quaternion.identity;
        private Quaternion referanceRotation = Quaternion.identity;

        // Use this for initialization
        void Start()
        {
            AttachGyro();
        }

        // Update is called once per frame
        protected void Update()
        {
            if (!gyroEnabled)
                return;
            transform.rotation = Quaternion.Slerp(transform.rotation, cameraBase * (ConvertRotation(referanceRotation * Input.gyro.attitude) * GetRotFix()), lowPassFilterFactor);
        }

        /// <summary>
        /// Order matters: the rotation fix is set before the calibration reads it, and the
        /// reference rotation is built last from both baseOrientation and calibration.
        /// </summary>
        private void AttachGyro()
        {
            gyroEnabled = true;
            ResetBaseOrientation();
            UpdateCalibration(true);
            UpdateCameraBaseRotation(true);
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
                // Keeps only the heading of the attitude's backward axis by zeroing z; if nothing
                // is left, identity is used.
                var fw = (Input.gyro.attitude) * (-Vector3.forward);
                fw.z = 0;

                if (fw == Vector3.zero)
                {
                    calibration = Quaternion.identity;
                }
                else
                {
                    calibration = (Quaternion.FromToRotation(
                        baseOrientationRotationFix * Vector3.up,
                        fw));
                }
            }
            else
            {
                calibration = Input.gyro.attitude;
            }
        }

        private void UpdateCameraBaseRotation(bool onlyHorizontal)
        {
            if (onlyHorizontal)
            {
                // Keeps only the camera's yaw by flattening its forward vector; looking straight
                // up or down leaves nothing to flatten, so identity is used.
                var fw = transform.forward;
                fw.y = 0;
                if (fw == Vector3.zero)
                {
                    cameraBase = Quaternion.identity;
                }
                else
                {
                    cameraBase = Quaternion.FromToRotation(Vector3.forward, fw);
                }
            }
            else
            {
                cameraBase = transform.rotation;
            }
        }

        /// <summary>
        /// Negating z and w turns the gyro's right-handed attitude into Unity's left-handed
        /// convention.
        /// </summary>
        private static Quaternion ConvertRotation(Quaternion q)
        {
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

        /// <summary>
        /// Both inverses are applied in front of each gyro reading in Update, cancelling the fixed
        /// 90 degree x tilt and the start calibration.
        /// </summary>
        private void RecalculateReferenceRotation()
        {
            referanceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);
        }

        public void SetGyroEnable(bool isEnable)
        {
            // On iPhone the compass heading turns the parent so the scene starts aligned with
            // magnetic north, once the compass has a reading; the gyro is switched off while the
            // compass starts and enabled again just below.
            if (isEnable && Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Input.gyro.enabled = false;
                Input.compass.enabled = true;
                StartCoroutine(IEAlignToNorth());
            }
            Input.gyro.enabled = isEnable;
        }

        private IEnumerator IEAlignToNorth()
        {
            // Heading reads 0 until the compass has data, so the turn waits for a nonzero value.
            while (Input.compass.magneticHeading == 0.0f)
            {
                yield return null;
            }
            var parent = this.transform.parent;
            // Only the parent's yaw is set, so the gyro-driven rotation of this camera still
            // applies on top of it.
            parent.localRotation = Quaternion.Euler(0, Input.compass.magneticHeading, 0);
        }

    }
}
