/*
 * Places a scene root at the Unity point the gyro-tag service computes for one fixed longitude and
 * latitude, and can re-place it once a second. LocateScene sets the position at once and points
 * every LookAtCamera under the root at the camera. StartUpdateRoot repeats the lookup and hands
 * each new point to the MoveGently on this object, which glides the root there over about a
 * second.
 */
using UnityEngine;
using Zenject;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Common;

namespace RENNOTIA.Town.Common
{
    public class SceneLocator : MonoBehaviour
    {
        [SerializeField]
        private Transform _updateRoot;
        [SerializeField]
        private Transform _camera;

        private IGyroTagService _gyroTagService;
        //经纬度
        private double sceneLongitude=116.33592;
        private double sceneLatitude=40.057116;

        private MoveGently _mover;

        private void Awake()
        {
            // A MoveGently must sit on the same GameObject, because UpdateGyroData uses it without
            // a check.
            _mover = transform.GetComponent<MoveGently>();
        }

        [Inject]
        private void Construct(IGyroTagService gyroTagService)
        {
            _gyroTagService = gyroTagService;
        }

        /// <summary>
        /// 定位场景
        /// </summary>
        public void LocateScene()
        {

            if (_updateRoot != null)
            {
                float city;
                //通过Utility..GyroToUnity计算出UnityPoint
                Vector3 targetPosition = _gyroTagService.GetUnityPoint(sceneLongitude, sceneLatitude, out city);
                _updateRoot.localPosition = targetPosition;

                // GetComponentsInChildren skips inactive objects by default, so sprites that are
                // inactive at this moment get no camera.
                foreach (var sprite in _updateRoot.GetComponentsInChildren<LookAtCamera>())
                {
                    sprite.SetCameraTsfm(_camera);
                }
            }
        }

        public void StartUpdateRoot()
        {
            if (_updateRoot != null)
            {
                // This is invoked by method name string, so renaming UpdateGyroData breaks both
                // this call and CancelInvoke. The first call runs immediately.
                InvokeRepeating("UpdateGyroData",0,1f);
            }
        }

        public void StopUpdateRoot()
        {
            if (_updateRoot != null)
            {
                CancelInvoke("UpdateGyroData");
            }
        }

        /// <summary>
        /// 更新陀螺仪
        /// </summary>
        private void UpdateGyroData()
        {
            float city;
            //通过Utility..GyroToUnity计算出UnityPoint
            Vector3 targetPosition = _gyroTagService.GetUnityPoint(sceneLongitude, sceneLatitude, out city);
            _mover.StartMoving(_updateRoot, targetPosition);
        }

    }
}
