/*
 * MonoBehaviour that sets up and runs the AR session. After Zenject injects the VoidARAgent, it
 * links itself to the agent, initializes the chosen marker mode and checks the app key. It then
 * calls the agent's Update every frame while AR mode is on. It also stops and restarts capture
 * around app pauses on mobile, shows or hides markerless content as the tracking state changes,
 * and forwards target management to the agent. An optional indicator is rotated from the
 * accelerometer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.VoidAR
{
    public class VoidARCamera :MonoBehaviour
    {
        /// <summary>
        /// InitMarker passes these values plus one to the agent, which subtracts one again before
        /// comparing.
        /// </summary>
        public enum MarkerType
        {
            Image = 1,
            Markerless = 2,
            MarkerSlam = 3,
        }
        
        public int CameraIndex;
        public bool UseExtensionTracking;
        public MarkerType Marker;
        public string AppKey = string.Empty;
        public int TrackingMax = 1;
        private GameObject _markerlessParent;
        private Transform _transform;
        [SerializeField]
        private Transform _indicatorTransform;
        private IVoidARTracking _currentVoidArTracking;
        /// <summary>
        /// The last state code seen by UpdateTracking; it starts at -1, so the first code other
        /// than -1 counts as a change.
        /// </summary>
        private int _lastTrackingState = -1;
        /// <summary>
        /// Remembers whether AR was running when the app paused, so that resuming restarts it only
        /// in that case.
        /// </summary>
        private bool _needRestore;
        private bool _isARMode = true;
        private bool _showIndicator;
        private VoidARAgent _agent;

        public Renderer BackgroundRender => _agent.BackgroundRender;

        /// <summary>
        /// Order matters here. ARCore must be assigned before InitMarker because the agent's Init
        /// uses the camera. _indicatorTransform must be set in the inspector, because
        /// SetIndicatorVisible uses it.
        /// </summary>
        [Zenject.Inject]
        void Construct(VoidARAgent agent)
        {
            _transform = transform;
            _agent = agent;
            _agent.ARCore = this;
            SetIndicatorVisible(false);
            InitMarker();
            InitAppKey();
        }

        public void InitMarker()
        {
            _agent.Init(CameraIndex, (int) Marker + 1, UseExtensionTracking, TrackingMax);
            _agent.Match();
        }

        /// <summary>
        /// Switching modes reinitializes the agent, which reopens the camera. Except on the Windows
        /// player and editor, registered targets are unloaded first, so they have to be added
        /// again.
        /// </summary>
        public void ChangeMode(MarkerType marker)
        {
            if (Marker != marker)
            {
                Marker = marker;
                if (Application.platform != RuntimePlatform.WindowsPlayer &&
                    Application.platform != RuntimePlatform.WindowsEditor)
                {
                    _agent.UnloadResource();
                }

                InitMarker();
            }
        }

        public void InitAppKey()
        {
            int result = 0;
            _agent.SetAppKey(AppKey, ref result);
            // The agent reports 1 for an accepted key; any other result is only logged.
            if (result != 1)
            {
                Debug.LogError("Void AR App Key Error!");
            }
        }

        /// <summary>
        /// The _isARMode flag makes repeated StopAR or StartAR calls do nothing.
        /// </summary>
        public void StopAR()
        {
            if (_isARMode)
            {
                _agent.StopCapture();
                _agent.CloseCamera();
                _isARMode = false;
            }
        }

        public void StartAR()
        {
            if (_isARMode == false)
            {
                _isARMode = true;
                _agent.OpenCamera(CameraIndex);
                _agent.StartCapture();    
            }
        }

        public void SetMarkerlessParent(GameObject target)
        {
            _markerlessParent = target;
            if (_markerlessParent != null)
            {
                _currentVoidArTracking = _markerlessParent.GetComponent<IVoidARTracking>();
            }
            else
            {
                _currentVoidArTracking = null;
            }
        }

        public GameObject GetCurrentMarkerlessParent()
        {
            return _markerlessParent;
        }

        /// <summary>
        /// In markerless mode only a change of code has an effect. Code 1 shows the parent's
        /// children and its tracking component, and any other code hides them. For example, the
        /// sequence -1, 1, 1, 0 hides, shows, does nothing, then hides.
        /// </summary>
        public void UpdateTracking(int stateCode)
        {
            if (Marker == MarkerType.Markerless && _lastTrackingState != stateCode)
            {
                var active = stateCode == 1;
                if (_markerlessParent != null)
                {
                    foreach (Transform child in _markerlessParent.transform)
                    {
                        child.gameObject.SetActive(active);
                    }
                }
                
                if (_currentVoidArTracking != null)
                {
                    _currentVoidArTracking.UpdateTracking(stateCode);
                    _currentVoidArTracking.SetActive(active);
                }
            }

            _lastTrackingState = stateCode;
        }

        /// <summary>
        /// The Vector4's w is dropped when it is assigned to localPosition; rotation and scale are
        /// reset so the content sits upright at the tracked point.
        /// </summary>
        public void Set3DPos(Vector4 newPos)
        {
            if (Marker == MarkerType.Markerless && _markerlessParent != null)
            {
                _markerlessParent.transform.localPosition = newPos;
                _markerlessParent.transform.eulerAngles = Vector3.zero;
                _markerlessParent.transform.localScale = Vector3.one;
            }
        }

        public void AddTargets(List<VoidARAgent.Image2ImageTarget> targets)
        {
            _agent.AddTargets(targets);
        }

        /// <summary>
        /// Downloads each target image and decodes it to learn its size and pixel bytes, marks it
        /// as an Image target, then registers the whole list. A failed download leaves that
        /// target's fields as they were.
        /// </summary>
        private IEnumerator AddTargetsCoroutine(List<VoidARAgent.Image2ImageTarget> targets)
        {
            for (int i = 0; i < targets.Count; ++i)
            {
                IVoidARMarker voidArMarker = targets[i].ImageTarget.GetComponent<IVoidARMarker>();
                if (voidArMarker != null)
                {
                    var target = targets[i];
                    voidArMarker.SetKey(target.Key);
                    var payload = new WWW(target.ImageUrl);
                    yield return payload;

                    if (payload.error == null)
                    {
                        var texture = new Texture2D(2, 2);
                        texture.LoadImage(payload.bytes);
                        target.ImageWidth = texture.width;
                        target.ImageHeight = texture.height;
                        target.ImageData = VoidARUtility.Color32ArrayToByteArray(texture.GetPixels32());
                        target.TargetType = VoidARAgent.ImageTargetType.Image;
                    }
                }
            }

            _agent.AddTargets(targets);
        }

        private void OnApplicationQuit()
        {
        }

        private void OnApplicationPause(bool pause)
        {
            if (Application.isMobilePlatform)
            {
                if (pause)
                {
                    _needRestore = _isARMode;
                    StopAR();
                }
                else
                {
                    if (_needRestore)
                    {
                        StartAR();
                    }
                }
            }
        }
        
        private void OnDestroy()
        {
            if (Application.platform != RuntimePlatform.WindowsPlayer &&
                Application.platform != RuntimePlatform.WindowsEditor)
            {
                _agent.UnloadResource();
            }
        }

        /// <summary>
        /// The agent is updated only while AR mode is on; the indicator updates independently of
        /// it.
        /// </summary>
        void Update()
        {
            if (_isARMode)
            {
                _agent.Update();
            }

            if (_showIndicator)
            {
                UpdateIndicator();
            }
        }

        public void SetIndicatorVisible(bool visible)
        {
            _showIndicator = visible;
            _indicatorTransform.gameObject.SetActive(_showIndicator);
        }

        private void UpdateIndicator()
        {
            Vector3 dir;
            var acceleration = Input.acceleration;
            // The accelerometer's Y and Z components are swapped to build the direction the
            // indicator's forward axis is turned to.
            dir = new Vector3(acceleration.x, Input.acceleration.z, Input.acceleration.y);
            _indicatorTransform.rotation = Quaternion.LookRotation(dir);
        }

        public void StartMarkerlessTracking()
        {
            _agent.StartMarkerlessTracking();
        }

        /// <summary>
        /// Besides resetting the engine, this returns the camera transform to the origin, tilted 90
        /// degrees about X, with unit scale.
        /// </summary>
        public void ResetMarkerlessTracking()
        {
            _agent.ResetMarkerless();
            _transform.position = Vector3.zero;
            _transform.rotation = new Quaternion {eulerAngles = new Vector3(90, 0, 0)};
            _transform.localScale = Vector3.one;
        }

        /// <summary>
        /// The name is the image URL the target was registered under.
        /// </summary>
        public void RemoveTarget(string imageUrl)
        {
            _agent.RemoveTarget(imageUrl);
        }
    }
}
