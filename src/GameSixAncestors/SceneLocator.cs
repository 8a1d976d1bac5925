/*
 * Positions a scene root in front of the camera from a longitude and latitude, using the injected
 * IGyroTagService to turn them into a Unity point. LocateScene stores the coordinates, turns on
 * the camera's gyro, places _updateRoot at once and gives each LookAtCamera beneath it the camera
 * transform. StartUpdateRoot then recomputes the point once a second and eases the root there
 * through the MoveGently found in Awake; StopUpdateRoot halts both.
 */
using RENNOTIA.Town.Services;
using Zenject;

namespace RENNOTIA.Town.GameSixAncestors
{
    using UnityEngine;
    using RENNOTIA.Town.Common;

    public class SceneLocator : MonoBehaviour
    {
        // 定位节点更新
        [SerializeField]
        private Transform _updateRoot;

        // 相机实体
        [SerializeField]
        private Transform _camera;

        public void LocateScene(double longitude, double latitude)
        {
            sceneLongitude = longitude;
            sceneLatitude = latitude;

            // 相机开始陀螺仪
            var camera = _camera.GetComponent<GyroCamera2>();
            camera.SetGyroEnable(true);

            if (_updateRoot != null)
            {
                // 这个偏角没用到的
                var sceneRotateY = 0f;
                // 结合陀螺仪数据，得到对象在相机口的位置坐标
                var worldPosition = _gyroService.GetUnityPoint(sceneLongitude, sceneLatitude, out sceneRotateY);
                
                // Placed directly here; later refreshes in UpdateGyroData ease the root toward the
                // point instead.
                _updateRoot.localPosition = worldPosition;
                
                // 根据对象在相机坐标系的位置来计算出合理的旋转
                foreach (var s in _updateRoot.GetComponentsInChildren<LookAtCamera>())
                {
                    // GetComponentsInChildren includes the root itself, so a LookAtCamera on
                    // _updateRoot is set up too.
                    s.SetCameraTsfm(_camera);
                }
            }
        }

        // 开始更新定位节点
        public void StartUpdateRoot()
        {
            if (_updateRoot != null)
            {
                // The first refresh runs immediately, then every second until StopUpdateRoot.
                InvokeRepeating("UpdateGyroData", 0, 1f);
            }
        }

        // 结束更新定位节点
        public void StopUpdateRoot()
        {
            if (_updateRoot != null)
            {
                // Halts the current ease as well as the repeating refresh.
                _mover.StopMoving();
                CancelInvoke("UpdateGyroData");
            }
        }

        /// <summary>
        /// 更新定位节点数据，每N秒刷新下陀螺仪数据
        /// </summary>
        private void UpdateGyroData()
        {
            var sceneRotateY = 0f;
            // Zero in either coordinate counts as not yet located, so refreshes are skipped until
            // LocateScene has stored other values; a point exactly on the equator or prime
            // meridian is skipped too.
            if (sceneLongitude != 0 && sceneLatitude != 0)
            {
                var worldPosition = _gyroService.GetUnityPoint(sceneLongitude, sceneLatitude, out sceneRotateY);
                
                _mover.StartMoving(_updateRoot, worldPosition);
            }
        }

        // 缓动组件
        private MoveGently _mover;


        void Awake()
        {
            _mover = transform.GetComponent<MoveGently>();
        }

        private double sceneLongitude = 0;
        private double sceneLatitude = 0;

        private IGyroTagService _gyroService;

        [Inject]
        private void Construct(IGyroTagService gyroService)
        {
            _gyroService = gyroService;
        }
    }
}
