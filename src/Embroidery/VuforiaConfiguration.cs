/*
 * Adjusts the Vuforia camera at startup, then polls once per frame until the video background
 * layer and field of view are set. Awake enables the VuforiaBehaviour found in the scene and gives
 * its camera a solid-color clear, a far plane of 2000 and depth 1. It also records the starting
 * field of view and starts the polling coroutine. The coroutine retries SetLayer and SetFOV each
 * frame and stops only once both have succeeded. This can take several frames, since each step
 * waits for a condition on the camera.
 */
using System.Collections;
using UnityEngine;


namespace RENNOTIA.Town.Embroidery
{
    public class VuforiaConfiguration : MonoBehaviour
    {
        public LayerMask VideoLayer;
        public Camera GyroCamera;

        private Camera _vuforiaCamera;
        private float _originFOV;

        private bool _isLayerSet;
        private bool _isFOVSet;

        private void Awake()
        {
            var vuforiaBehaviour = FindObjectOfType<global::Vuforia.VuforiaBehaviour>();
            vuforiaBehaviour.enabled = true;
            _vuforiaCamera = vuforiaBehaviour.GetComponent<Camera>();
            _vuforiaCamera.clearFlags = CameraClearFlags.SolidColor;
            _vuforiaCamera.farClipPlane = 2000;
            _vuforiaCamera.depth = 1;
            _originFOV = _vuforiaCamera.fieldOfView;
            StartCoroutine(IESetLayerAndFOV());
        }

        private IEnumerator IESetLayerAndFOV()
        {
            while (true)
            {
                SetLayer();
                SetFOV();
                if (_isLayerSet && _isFOVSet)
                {
                    Debug.Log("VuforiaConfiguration Set Complete");
                    yield break;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        private void SetLayer()
        {
            // Only the camera's first child is checked, and it counts only once it has a Renderer.
            // Until then the layer stays unset and the coroutine keeps polling.
            if (_vuforiaCamera.transform.childCount > 0)
            {
                Transform switchVideoBackground = _vuforiaCamera.transform.GetChild(0);
                if (switchVideoBackground != null && switchVideoBackground.GetComponent<Renderer>() != null)
                {
                    _vuforiaCamera.cullingMask = VideoLayer;
                    // Converts the mask to a layer index with log2, which expects a single bit: a
                    // mask of 256 gives layer 8. A mask with several bits gives a fractional log,
                    // and the cast truncates it to the highest set bit.
                    int index = (int)Mathf.Log(VideoLayer.value, 2);
                    switchVideoBackground.gameObject.layer = index;
                    _isLayerSet = true;
                }
            }
        }

        private void SetFOV()
        {
            // The field of view counts as ready once it differs from the value saved in Awake. The
            // new value is copied to GyroCamera if one is assigned.
            if (_vuforiaCamera.fieldOfView != _originFOV)
            {
                if (GyroCamera != null)
                {
                    GyroCamera.fieldOfView = _vuforiaCamera.fieldOfView;
                }

                _isFOVSet = true;
            }
        }
    }
}
