/*
 * Drives an AR tracking engine through IVoidARService and applies its results to a Unity camera, a
 * background quad and the registered marker objects. Init opens the camera, initializes the
 * engine, sets the field of view, sizes the background quad (the camera's first child), creates
 * the background textures and starts capture. After that, Update calls UpdateTracking every frame
 * while the state is Tracking. Each frame the engine returns the image orientation, pose matrices
 * and a comma-separated list of matched target names, which become the camera pose and, depending
 * on marker mode, marker visibility and placement. ARCore must be assigned before Init because
 * Init reads ARCamera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.VoidAR
{
    public class VoidARAgent
    {
        /// <summary>
        /// Describes one target to register. Image targets use ImageData with ImageWidth and
        /// ImageHeight, and Binary targets use ImageData with BinarySize. ImageUrl is the name
        /// given to the engine and the key in _markers, and Key is handed to the marker component.
        /// </summary>
        public class Image2ImageTarget
        {
            public int BinarySize;
            public byte[] ImageData;
            public int ImageHeight;
            public GameObject ImageTarget;
            public string ImageUrl;
            public int ImageWidth;
            public bool IsMarkerLocal;
            public ImageTargetType TargetType;
            public string Key;
        }

        /// <summary>
        /// Per-target bookkeeping: the scene object, its marker component, and IsFound, which
        /// UpdateTracking clears and recomputes each frame before pushing it to the marker through
        /// SetActive.
        /// </summary>
        public class MarkerMap
        {
            public bool IsFound;
            public GameObject Target;
            public IVoidARMarker VoidArMarker;
        }

        /// <summary>
        /// Update acts only on Init, which it moves to Tracking, and on Tracking itself; the other
        /// states leave the agent idle. Init() ends in Tracking.
        /// </summary>
        public enum AgentState
        {
            Init = 0,
            Tracking,
            Lost,
            CameraNotOpened,
            Error
        }

        /// <summary>
        /// Holds the native texture handles and frame size filled by InitBGTexture; on desktop only
        /// Width and Height are used, to size the pixel buffer read each frame.
        /// </summary>
        private struct ExternalTextureDesc
        {
            public IntPtr Texture1;
            public IntPtr Texture2;
            public int Width;
            public int Height;
        }

        public enum ImageTargetType
        {
            Image,
            Binary
        }

        /// <summary>
        /// Stored as the VoidARCamera.MarkerType value: the caller passes the value plus one and
        /// Init subtracts one, so Markerless (2) arrives as 3 and is stored as 2.
        /// </summary>
        private int _markerType;
        /// <summary>
        /// Keyed by ImageUrl; AddTarget rejects a URL that is already present, and UpdateTracking
        /// matches the engine's reported names against these keys.
        /// </summary>
        private readonly Dictionary<string, MarkerMap> _markers = new Dictionary<string, MarkerMap>();
        private float _fov;
        private GameObject _background;
        private Renderer _backgroundRender;
        private Vector3 _backgroundScale;
        /// <summary>
        /// Buffer of 160 doubles allocated in Init and refilled by GetMatchResult each frame; pose
        /// matrices are read from it by index, and entries 16 to 18 are read as a point in
        /// markerless mode.
        /// </summary>
        private double[] _vmMatrixData;
        private bool _isFrontCamera;
        /// <summary>
        /// A value of 1 means the next tracked markerless frame must place the content through
        /// Set3DPos. StartMarkerlessTracking and ResetMarkerless set it back to 1, and it is
        /// cleared to 0 once the content is placed.
        /// </summary>
        private int _isReplaceObject = 1;
        private int _markerlessErrorCode;
        private AgentState _state;
        private ExternalTextureDesc _externalTexture;
        private Texture2D _backgroundTexture1;
        private Texture2D _backgroundTexture2;
        /// <summary>
        /// Extra multiplier on the background quad size; Init raises it from 1 to 2.5 on screens
        /// taller than 1.8 times their width.
        /// </summary>
        private float _screenFactor = 1f;

        private IVoidARService _voidArService;
        private VoidARCamera _voidArCamera;
        private Camera _arCamera;

        public VoidARAgent(IVoidARService voidArService)
        {
            _voidArService = voidArService;
        }

        /// <summary>
        /// The setter also caches the Camera on the same GameObject; it must run before Init, which
        /// reads ARCamera.
        /// </summary>
        public VoidARCamera ARCore
        {
            get => _voidArCamera;
            set
            {
                _voidArCamera = value;
                _arCamera = _voidArCamera.GetComponent<Camera>();
            }
        }

        public Camera ARCamera => _arCamera;

        public Renderer BackgroundRender => _backgroundRender;

        /// <summary>
        /// Registers one target with the engine and records it. It returns without effect if the
        /// object has no IVoidARMarker, if the URL is already registered (with a warning), or if
        /// ImageData is empty. Because of this order, a duplicate never reaches the engine.
        /// </summary>
        private void AddTarget(Image2ImageTarget target)
        {
            var voidArMarker = target.ImageTarget.GetComponent<IVoidARMarker>();
            if (voidArMarker == null) return;
            if (_markers.ContainsKey(target.ImageUrl))
            {
                Debug.LogWarning("marker is exist!" + target.ImageUrl);
                return;
            }

            if (target.ImageData.Length == 0) return;
            // Image targets send raw pixels with their size; Binary targets send a prebuilt blob
            // with its byte length.
            if (target.TargetType == ImageTargetType.Image)
            {
                _voidArService.AddImageTarget(target.ImageUrl, target.ImageData, target.ImageWidth, target.ImageHeight);
            }
            else
            {
                _voidArService.AddImageBinaryTarget(target.ImageUrl, target.ImageData, target.BinarySize);
            }

            voidArMarker.SetKey(target.Key);

            MarkerMap map = new MarkerMap();
            map.Target = target.ImageTarget;
            map.VoidArMarker = voidArMarker;
            _markers.Add(target.ImageUrl, map);
        }

        /// <summary>
        /// The engine is told the batch is finished once, after the loop, even if every target was
        /// skipped.
        /// </summary>
        public void AddTargets(List<Image2ImageTarget> targets)
        {
            foreach (var target in targets)
            {
                AddTarget(target);
            }

            _voidArService.FinishAddImageTargets();
        }

        public void CloseCamera()
        {
            _voidArService.CloseCamera();
        }

        /// <summary>
        /// Order matters here. The camera opens before the engine is initialized, and the field of
        /// view must be known before the background quad is sized. _backgroundRender must be set
        /// before InitBackgroundTexture, which assigns its shader on mobile. Capture starts last,
        /// and then the state becomes Tracking.
        /// </summary>
        public void Init(int cameraIndex, int markerType, bool extensionTracking, int trackMax)
        {
            OpenCamera(cameraIndex);
            _voidArService.Init(markerType, extensionTracking, trackMax);
            _markerType = markerType - 1;
            float x = 0, y = 0;

            // A tall screen such as 1080x2340 (about 2.17) exceeds 1.8, while 1080x1920 (1.78)
            // does not.
            float factor = (float)Screen.height / Screen.width;
            if (factor > 1.8f)
            {
                _screenFactor = 2.5f;
            }
            
            // The engine returns the field of view in radians, which is converted to degrees for
            // Unity, plus x and y, which size the background quad below.
            _voidArService.GetFOV(Screen.width, Screen.height, ref _fov, ref x, ref y);
            ARCamera.fieldOfView = _fov * 180 / Mathf.PI;

            Debug.Log(string.Format("x:{0},y:{1},fov:{2},width:{3},height:{4}", x, y, _fov, Screen.width,
                Screen.height));

            // The background quad must be the camera's first child; it is placed 10 units in front
            // of the far plane.
            _background = ARCamera.transform.GetChild(0).gameObject;
            _backgroundRender = _background.GetComponent<Renderer>();
            _backgroundRender.enabled = true;
            _background.transform.localPosition = new Vector3(0, 0, ARCamera.farClipPlane - 10);
            // x and y are scaled by the quad's depth and by the screen factor. For example, with
            // farClipPlane 1000 the depth is 990, so x = 0.5 gives 495 on a normal screen and
            // 1237.5 on a tall one. The negative y flips the quad vertically.
            y *= _background.transform.localPosition.z * _screenFactor;
            x *= _background.transform.localPosition.z * _screenFactor;
            _background.transform.localScale = new Vector3(x, -y, 1);
            InitBackgroundTexture();
            _vmMatrixData = new double[160];

            // Only on mobile can index 1 mean the front camera; on other platforms the image is
            // never mirrored.
            if (Application.isMobilePlatform)
            {
                _isFrontCamera = cameraIndex == 1;
            }
            else
            {
                _isFrontCamera = false;
            }

            StartCapture();
            _state = AgentState.Tracking;
        }

        /// <summary>
        /// Requests an 800 by 480 capture from the engine; the bool result goes to the caller, and
        /// Init does not use it.
        /// </summary>
        public bool OpenCamera(int cameraIndex)
        {
            return _voidArService.OpenCamera(cameraIndex, 800, 480, 0);
        }

        /// <summary>
        /// On Android and iOS the engine returns two native texture handles that Unity wraps: a
        /// full-size RGBA32 plane and a half-size Alpha8 plane (for example 800x480 and 400x240).
        /// The Unlit/YUV420 shader combines them through its Yp and CbCr properties. On other
        /// platforms one ordinary RGBA32 texture is created and filled from CPU pixels in
        /// UpdateTracking.
        /// </summary>
        private void InitBackgroundTexture()
        {
            int x = 0, y = 0;
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _voidArService.InitBGTexture(ref x, ref y, ref _externalTexture.Width, ref _externalTexture.Height);
                _externalTexture.Texture1 = (IntPtr) x;
                _externalTexture.Texture2 = (IntPtr) y;
                _backgroundTexture1 = Texture2D.CreateExternalTexture(_externalTexture.Width,
                    _externalTexture.Height, TextureFormat.RGBA32, false, false, _externalTexture.Texture1);
                _backgroundTexture1.filterMode = FilterMode.Bilinear;
                _backgroundTexture1.wrapMode = TextureWrapMode.Clamp;
                _backgroundTexture2 = Texture2D.CreateExternalTexture(_externalTexture.Width / 2,
                    _externalTexture.Height / 2, TextureFormat.Alpha8, false, false, _externalTexture.Texture2);
                _backgroundTexture2.filterMode = FilterMode.Bilinear;
                _backgroundTexture2.wrapMode = TextureWrapMode.Clamp;
                _backgroundRender.material.shader = Shader.Find("Unlit/YUV420");
                _backgroundRender.material.SetTexture("Yp", _backgroundTexture1);
                _backgroundRender.material.SetTexture("CbCr", _backgroundTexture2);
            }
            else
            {
                _voidArService.InitBGTexture(ref x, ref y, ref _externalTexture.Width, ref _externalTexture.Height);
                _backgroundTexture1 = new Texture2D(_externalTexture.Width, _externalTexture.Height,
                    TextureFormat.RGBA32, false);
                _backgroundTexture1.filterMode = FilterMode.Bilinear;
                _backgroundTexture1.wrapMode = TextureWrapMode.Clamp;
            }
        }

        public void StartCapture()
        {
            _voidArService.StartCapture();
        }

        /// <summary>
        /// Names are the image URLs the targets were registered under.
        /// </summary>
        public bool IsMarkerExist(string name)
        {
            return _markers.ContainsKey(name);
        }
        

        public void Match()
        {
            _voidArService.Match();
        }

        /// <summary>
        /// Destroys the target's object immediately and drops the target both locally and in the
        /// engine; an unknown name does nothing.
        /// </summary>
        public void RemoveTarget(string targetName)
        {
            if (_markers.ContainsKey(targetName))
            {
                UnityEngine.Object.DestroyImmediate(_markers[targetName].Target);
                _markers.Remove(targetName);
                _voidArService.RemoveImageTarget(targetName);
            }
        }

        public void Reset()
        {
            _voidArService.Reset();
        }

        /// <summary>
        /// Also reports state -1 to the camera, which hides markerless content if the state
        /// changed, and arms placement for the next tracked frame.
        /// </summary>
        public void ResetMarkerless()
        {
            _voidArService.ResetMarkerless(ref _markerlessErrorCode);
            _isReplaceObject = 1;

            ARCore.UpdateTracking(-1);
        }

        public void SetAppKey(string appKey, ref int result)
        {
            _voidArService.SetAppKey(appKey, ref result);
        }

        public void SaveImageTargetDescriptor(string path)
        {
            _voidArService.SaveImageTargetDescriptor(path);
        }

        public void SetUser(string accessKey, string secretKey)
        {
            _voidArService.SetUser(accessKey, secretKey, 0);
        }

        public void StartMarkerlessTracking()
        {
            _voidArService.StartMarkerlessTracking(ref _markerlessErrorCode);
            _isReplaceObject = 1;
        }

        public void StopCapture()
        {
            _voidArService.StopCapture();
        }

        /// <summary>
        /// Engine resources are released first, then every target object is destroyed and the map
        /// is emptied, so IsMarkerExist returns false for every name afterwards.
        /// </summary>
        public void UnloadResource()
        {
            _voidArService.UnloadResource();
            foreach (var map in _markers.Values)
            {
                map.VoidArMarker = null;
                UnityEngine.Object.DestroyImmediate(map.Target);
                map.Target = null;
            }

            _markers.Clear();
        }

        public void Update()
        {
            switch (_state)
            {
                case AgentState.Init:
                    _state = AgentState.Tracking;
                    break;
                case AgentState.Tracking:
                    UpdateTracking();
                    break;
            }
        }

        
        /// <summary>
        /// Per-frame work in order: refresh the field of view and background size, fetch the match
        /// result, orient the background by originType, apply poses according to _markerType, and
        /// finally set the camera's mirror scale.
        /// </summary>
        private void UpdateTracking()
        {
            float x = 0, y = 0;
            _voidArService.GetFOV(Screen.width, Screen.height, ref _fov, ref x, ref y);
            ARCamera.fieldOfView = _fov * 180 / Mathf.PI;

            _background.transform.localPosition = new Vector3(0, 0, ARCamera.farClipPlane - 10);
            y *= _background.transform.localPosition.z * _screenFactor;
            x *= _background.transform.localPosition.z * _screenFactor;
            _backgroundScale = new Vector3(x, -y, 1);
            _background.transform.localScale = _backgroundScale;

            int idCount = -1;
            // The engine writes the number of tracked ids to idCount (left at -1 if nothing is
            // written) and a comma-separated list of matched keys into markerBytes.
            int[] ids = new int[10];

            // originType reports the camera image orientation; -1 means the background is hidden
            // for this frame.
            int originType = -1;
            int texWidth = _externalTexture.Width;
            int texHeight = _externalTexture.Height;
            byte[] markerBytes = new byte[1024];

            // On mobile the image already lives in the external textures, so no pixel buffer is
            // passed. On other platforms the engine writes pixels into a pinned array, which is
            // then uploaded to the background texture.
            if (Application.isMobilePlatform)
            {
                _voidArService.GetMatchResult(IntPtr.Zero, ref texWidth, ref texHeight, ref originType, _vmMatrixData,
                    markerBytes, ref idCount, ids);
            }
            else
            {
                var colors = new Color32[_externalTexture.Width * _externalTexture.Height];
                // Pinning keeps the garbage collector from moving the array while native code
                // writes to its address; the handle is released after the upload.
                var pixels = System.Runtime.InteropServices.GCHandle.Alloc(colors, System.Runtime.InteropServices.GCHandleType.Pinned);
                _voidArService.GetMatchResult(pixels.AddrOfPinnedObject(), ref texWidth, ref texHeight, ref originType,
                    _vmMatrixData, markerBytes, ref idCount, ids);
                _backgroundTexture1.SetPixels32(colors);
                _backgroundTexture1.Apply(false);
                _backgroundRender.material.mainTexture = _backgroundTexture1;
                pixels.Free();
            }

            // The whole 1024-byte buffer is decoded and split on commas, and each piece is trimmed
            // of whitespace before it is compared with the keys.
            string markerData = System.Text.Encoding.UTF8.GetString(markerBytes);
            string[] split = markerData.Split(',');
            if (originType == -1)
            {
                _backgroundRender.enabled = false;
            }
            else
            {
                _backgroundRender.enabled = true;
            }

            // bkModel stays identity unless the background is rotated below, so the same rotation
            // is folded into the pose matrices.
            Matrix4x4 bkModel = Matrix4x4.identity;

            // Values 0 and 2 rotate the background by -90 degrees about Z, and other values leave
            // it unrotated. Values 0 and 1 keep the stored scale, while 2 and any other value
            // mirror it by negating x and y.
            if (originType == 0 || originType == 2)
            {
                if (originType == 0)
                {
                    _background.transform.localScale = _backgroundScale;
                }
                else
                {
                    _background.transform.localScale = new Vector3(-_backgroundScale.x, -_backgroundScale.y, 1);
                }

                Quaternion r = new Quaternion();
                r.eulerAngles = new Vector3(0, 0, -90);
                _background.transform.localRotation = r;
                bkModel = Matrix4x4.TRS(Vector3.zero, r, Vector3.one);
            }
            else
            {
                if (originType == 1)
                {
                    _background.transform.localScale = _backgroundScale;
                }
                else
                {
                    _background.transform.localScale = new Vector3(-_backgroundScale.x, -_backgroundScale.y, 1);
                }

                _background.transform.localRotation = Quaternion.Euler(Vector3.zero);
            }

            // flipY negates Y, and vmModel rotates and negates Z; each pose is wrapped as bkModel
            // * flipY * engineMatrix * vmModel.
            Matrix4x4 flipY = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, -1, 1));
            Matrix4x4 vmModel = new Matrix4x4();

            // In Markerless mode, when idCount is 1 the camera takes the inverse of the combined
            // matrix, which keeps the tracked origin at Unity's origin.
            if (_markerType == (int) VoidARCamera.MarkerType.Markerless)
            {
                if (idCount == 1)
                {
                    Quaternion r = new Quaternion();
                    r.eulerAngles = new Vector3(-90, 0, 180);
                    vmModel = Matrix4x4.TRS(Vector3.zero, r, new Vector3(1, 1, -1));

                    Matrix4x4 converMatrix = new Matrix4x4();
                    VoidARUtility.GetMatrix(0, _vmMatrixData, ref converMatrix);
                    Matrix4x4 trans = bkModel * flipY * converMatrix * vmModel;
                    Matrix4x4 cameraMatrix = trans.inverse;
                    ARCamera.transform.position = VoidARUtility.GetPosition(cameraMatrix);
                    ARCamera.transform.rotation = VoidARUtility.GetRotation(cameraMatrix);
                    ARCamera.transform.localScale = VoidARUtility.GetScale(cameraMatrix);
                    // On the first tracked frame after start or reset, entries 16 to 18 are taken
                    // as a camera-space point, moved to world space with the camera's new pose,
                    // and used to place the markerless content.
                    if (_isReplaceObject == 1)
                    {
                        _isReplaceObject = 0;
                        float x1 = (float) _vmMatrixData[16];
                        float y1 = (float) _vmMatrixData[17];
                        float z1 = (float) _vmMatrixData[18];
                        Vector4 pos = new Vector4(x1, y1, z1, 1);
                        pos = ARCamera.cameraToWorldMatrix * pos;
                        ARCore.Set3DPos(pos);
                    }
                }

                // Called every frame with the raw count; the camera shows content only for 1, so
                // any other count hides it.
                ARCore.UpdateTracking(idCount);
            }
            else if (_markerType == (int) VoidARCamera.MarkerType.MarkerSlam)
            {
                // In MarkerSlam mode every marker starts the frame as not found. When idCount is
                // 1, each reported name that matches a key marks that target found and moves the
                // camera so the target sits at the origin; all of them use the first matrix in the
                // buffer.
                foreach (var v in _markers)
                {
                    v.Value.IsFound = false;
                }

                if (idCount == 1)
                {
                    for (int i = 0; i < split.Length; i++)
                    {
                        Matrix4x4 converMatrix = new Matrix4x4();
                        VoidARUtility.GetMatrix(0, _vmMatrixData, ref converMatrix);

                        foreach (var v in _markers)
                        {
                            string key = v.Key.Trim();
                            string value = split[i].Trim();
                            if (string.Equals(key, value))
                            {
                                if (v.Value.Target != null)
                                {
                                    v.Value.IsFound = true;
                                    Quaternion r = new Quaternion();
                                    r.eulerAngles = new Vector3(-90, 0, 180);
                                    vmModel = Matrix4x4.TRS(Vector3.zero, r, new Vector3(1, 1, -1));

                                    Matrix4x4 trans = bkModel * flipY * converMatrix * vmModel;
                                    Matrix4x4 cameraMatrix = trans.inverse;
                                    v.Value.Target.transform.localPosition = Vector3.zero;
                                    v.Value.Target.transform.eulerAngles = Vector3.zero;
                                    v.Value.Target.transform.localScale = Vector3.one;
                                    ARCamera.transform.position = VoidARUtility.GetPosition(cameraMatrix);
                                    ARCamera.transform.rotation = VoidARUtility.GetRotation(cameraMatrix);
                                    ARCamera.transform.localScale = VoidARUtility.GetScale(cameraMatrix);
                                }

                                break;
                            }
                        }
                    }
                }

                // Visibility is pushed to every marker after matching, so markers not reported
                // this frame receive SetActive(false).
                foreach (var v in _markers)
                    v.Value.VoidArMarker.SetActive(v.Value.IsFound);
            }
            else if (_markerType == (int) VoidARCamera.MarkerType.Image)
            {
                // In Image mode vmModel also carries a one-unit Z translation, and the i-th
                // reported name pairs with the i-th matrix in the buffer.
                Quaternion r = new Quaternion();
                r.eulerAngles = new Vector3(-90, 0, 0);
                vmModel = Matrix4x4.TRS(new Vector3(0, 0, 1), r, new Vector3(1, 1, -1));
                bool first = false;
                Matrix4x4 trans = Matrix4x4.identity;

                foreach (var v in _markers)
                {
                    v.Value.IsFound = false;
                }

                for (int i = 0; i < split.Length; i++)
                {
                    Matrix4x4 converMatrix = new Matrix4x4();
                    VoidARUtility.GetMatrix(i, _vmMatrixData, ref converMatrix);
                    foreach (var v in _markers)
                    {
                        string key = v.Key.Trim();
                        string value = split[i].Trim();
                        if (string.Equals(key, value))
                        {
                            // A matched entry without a live object stays not found.
                            if (v.Value.Target == null)
                            {
                                break;
                            }

                            v.Value.IsFound = true;
                            // The first found target anchors the scene: the camera takes the
                            // inverse of its matrix, the target sits at the origin, and trans
                            // keeps that matrix.
                            if (first == false)
                            {
                                first = true;
                                converMatrix = bkModel * flipY * converMatrix * vmModel;
                                trans = converMatrix;

                                Matrix4x4 cameraMatrix = converMatrix.inverse;

                                ARCamera.transform.position = VoidARUtility.GetPosition(cameraMatrix);
                                ARCamera.transform.rotation = VoidARUtility.GetRotation(cameraMatrix);

                                v.Value.Target.transform.localPosition = Vector3.zero;
                                v.Value.Target.transform.eulerAngles = Vector3.zero;
                            }
                            else
                            {
                                // Later targets are placed relative to the anchor by multiplying
                                // their matrix by the inverse of the anchor's. If two targets are
                                // found, the second one's localPosition becomes its offset from
                                // the first.
                                converMatrix = bkModel * flipY * converMatrix * vmModel;
                                converMatrix = trans.inverse * converMatrix;
                                v.Value.Target.transform.localPosition = VoidARUtility.GetPosition(converMatrix);
                                v.Value.Target.transform.localRotation = VoidARUtility.GetRotation(converMatrix);
                            }

                            // With the front camera, found targets get a negative X scale;
                            // otherwise they keep unit scale.
                            if (_isFrontCamera)
                            {
                                if (originType == 0 || originType == 2)
                                {
                                    v.Value.Target.transform.localScale = new Vector3(-1, 1, 1);
                                }
                                else
                                {
                                    v.Value.Target.transform.localScale = new Vector3(-1, 1, 1);
                                }
                            }
                            else
                            {
                                v.Value.Target.transform.localScale = Vector3.one;
                            }

                            break;
                        }
                    }
                }

                foreach (var v in _markers)
                    v.Value.VoidArMarker.SetActive(v.Value.IsFound);
            }

            // This runs after every mode, so it decides the camera's final localScale each frame
            // and replaces any scale taken from a pose matrix above. The front camera uses
            // (1,-1,1) for orientations 0 and 2 and (-1,1,1) for all others.
            if (_isFrontCamera)
            {
                if (originType == 0 || originType == 2)
                {
                    ARCamera.transform.localScale = new Vector3(1, -1, 1);
                }
                else
                {
                    ARCamera.transform.localScale = new Vector3(-1, 1, 1);
                }
            }
            else
            {
                ARCamera.transform.localScale = Vector3.one;
            }
        }
    }
}
