/*
 * Exposes a serialized GyroCamera2 and turns its own transform about the local Y axis.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RENNOTIA.Town.Common;

namespace RENNOTIA.Town.Presenters
{
    public class GyroCameraPresenter : MonoBehaviour, IGyroCameraPresenter
    {
        [SerializeField] private GyroCamera2 _gyroCamera2;
        public GyroCamera2 GyroCamera2 {get {return _gyroCamera2;} }

        public void SetRotationY(float yAngle)
        {
            // Keeps the current local X and Z Euler angles and replaces only Y: (10, 40, 0) with
            // 90 becomes (10, 90, 0).
            this.transform.localRotation = Quaternion.Euler(this.transform.localEulerAngles.x, yAngle, this.transform.localEulerAngles.z);
        }
    }
}
