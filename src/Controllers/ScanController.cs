/*
 * Drives the AR scan screen. Initialize opens the scan presenter and registers two callbacks with
 * the Vuforia AR controller, which fire later when the engine is initialized and when it has
 * started. On initialization the controller loads a dataset for the current project from
 * persistent storage into the object tracker, routes each trackable's found and lost events to the
 * presenter, and starts tracking. The exit, start and stop tracker, and torch handlers then act on
 * the scene service, the tracker and the camera; the tracker handlers do nothing until the
 * initialized callback has stored a tracker. Dispose closes the presenter and unregisters both
 * callbacks.
 */
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Presenters;
using RENNOTIA.Town.Services;
using static RENNOTIA.Town.Signals.ScanSignals;
using RENNOTIA.Town.Vuforia;
using Vuforia;
using Zenject;

namespace RENNOTIA.Town.Controllers
{
    /// <summary>
    /// AR扫描控制器
    /// </summary>
    public class ScanController : IInitializable, System.IDisposable
    {
        /// <summary>
        /// 扫描表示类
        /// </summary>
        private IScanPresenter _scanPresenter;

        /// <summary>
        /// Used only by the exit handler.
        /// </summary>
        private ISceneService _sceneService;
        /// <summary>
        /// Supplies the project id that selects which dataset folder is loaded.
        /// </summary>
        private IManifestService _manifestService;

        /// <summary>
        /// Vuforia是否加载完毕
        /// </summary>
        private bool _vuforiaLoaded;

        /// <summary>
        /// Torch state as last requested by this controller. It starts false and is flipped on each
        /// toggle; it is never read back from the camera.
        /// </summary>
        private bool _flashOpened;

        /// <summary>
        /// Null until OnVuforiaInitialized runs, and it stays null if the tracker manager has no
        /// object tracker, which the start and stop handlers check for.
        /// </summary>
        private ObjectTracker _objectTracker;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="scanPresenter"></param>
        public ScanController(IScanPresenter scanPresenter, IManifestService manifestService, ISceneService sceneService)
        {
            _scanPresenter = scanPresenter;
            _sceneService = sceneService;
            _manifestService = manifestService;
        }

        /// <summary>
        /// 控制器创建初始化
        /// </summary>
        public void Initialize()
        {
            _scanPresenter.Open();
            // The initialized callback loads the dataset and wires the targets, and the started
            // callback sets the focus mode, so none of that is in place when Initialize returns.
            VuforiaARController.Instance.RegisterVuforiaInitializedCallback(OnVuforiaInitialized);
            VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);
        }


        /// <summary>
        /// Vuforia启动后初始化
        /// 设置自动对焦
        /// self focus mode
        /// </summary>
        private void OnVuforiaStarted()
        {
            // Continuous auto focus lets the camera keep refocusing by itself as targets move
            // nearer or farther.
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }

        /// <summary>
        /// Vuforia初始化加载完成后回调
        /// </summary>
        private void OnVuforiaInitialized()
        {
            //加载trackable数据
            var trackablePath = string.Format("{0}/projects/project_{1}/vuforia/trackable.xml",
                UnityEngine.Application.persistentDataPath, _manifestService.ProjectId);
            //从Vuforia Tracker获取ObjectTracker
            _objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            // Without an object tracker no dataset is loaded and no events are wired, but
            // _vuforiaLoaded is still set below.
            if (_objectTracker != null)
            {
                //加载新数据集前必须先停止tracker
                _objectTracker.Stop();
                // The dataset is created empty and then filled from an absolute file path; for
                // example, ProjectId 7 gives persistentDataPath +
                // "/projects/project_7/vuforia/trackable.xml".
                var dataset = _objectTracker.CreateDataSet();
                //加载xml形式的数据集
                if (dataset.Load(trackablePath, VuforiaUnity.StorageType.STORAGE_ABSOLUTE))
                {
                    //数据集加载成功就激活这个数据集
                    _objectTracker.ActivateDataSet(dataset);
                }

                // Each behaviour the state manager reports at this point is renamed and wired,
                // whether or not the Load call above succeeded, and the tracker is started
                // afterwards in either case.
                var behaviours = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
                foreach (var behaviour in behaviours)
                {
                    UnityEngine.Debug.Log(string.Format("loaded{0}:{1}:{2}", behaviour.TrackableName,
                        behaviour.Trackable.ID, behaviour.Trackable.Name));
                    var trackableGameObject = behaviour.gameObject;
                    // Naming the game object after its trackable makes it identifiable in the
                    // hierarchy and in the log line above.
                    trackableGameObject.name = behaviour.TrackableName;
                    // An existing handler is reused, so a behaviour ends up with at most one
                    // MyTrackableEventHandler component.
                    var eventHandler = trackableGameObject.GetComponent<MyTrackableEventHandler>();
                    if (eventHandler == null)
                    {
                        eventHandler = trackableGameObject.AddComponent<MyTrackableEventHandler>();
                    }

                    // Found and lost events go straight to the presenter, so the controller keeps
                    // no per-target state.
                    eventHandler.OnTargetFound += _scanPresenter.HandleTrackableFound;
                    eventHandler.OnTargetLost += _scanPresenter.HandleTrackableLost;
                }

                //激活tracker
                _objectTracker.Start();
            }

            // Set even when no object tracker was found; it marks only that the initialization
            // callback has run.
            _vuforiaLoaded = true;
        }

        /// <summary>
        /// 释放托管的资源
        /// </summary>
        public void Dispose()
        {
            // Unregistering stops the engine from calling back into this controller after it has
            // been disposed.
            _scanPresenter.Close();
            VuforiaARController.Instance.UnregisterVuforiaInitializedCallback(OnVuforiaInitialized);
            VuforiaARController.Instance.UnregisterVuforiaStartedCallback(OnVuforiaStarted);
        }

        /// <summary>
        /// 处理退出扫描信号触发事件
        /// </summary>
        public void HandleExitSignal()
        {
            _sceneService.BackToLastScene();
        }

        /// <summary>
        /// 激活识别器
        /// </summary>
        public void HandleStartTrackerSignal()
        {
            // This guard covers calls that arrive before the initialized callback or when no
            // object tracker exists.
            if (_objectTracker != null)
            {
                _objectTracker.Start();
            }
        }

        /// <summary>
        /// 禁用识别器
        /// </summary>
        public void HandleStopTrackerSignal()
        {
            if (_objectTracker != null)
            {
                _objectTracker.Stop();
            }
        }

        /// <summary>
        /// 处理扫描界面开闭闪光灯事件
        /// </summary>
        public void HandleToggleLigthSignal()
        {
            // The torch request uses the flipped value, so the first call asks for on and the
            // second for off.
            _flashOpened = !_flashOpened;
            //开闭闪光灯
            CameraDevice.Instance.SetFlashTorchMode(_flashOpened);
        }
    }
}
