// Stand-in for Vuforia's VuforiaBehaviour, the AR camera component: from the frame after it starts the phone camera
// runs: its video background appears as the camera's first child, the camera takes the device's field of view and
// Vuforia counts as initialised (see VuforiaARController). Destroying it stops the AR camera.
using UnityEngine;

namespace Vuforia
{
    [RequireComponent(typeof(Camera))]
    public class VuforiaBehaviour : MonoBehaviour
    {
        /// <summary>The vertical field of view the phone camera reports.</summary>
        private const float DeviceFieldOfView = 50f;

        private void Start() { Engine.NextFrame(Run); }

        private void Run()
        {
            if (this == null) return;
            if (transform.Find("BackgroundPlane") == null)
            {
                var background = new GameObject("BackgroundPlane");
                background.AddComponent<MeshRenderer>();
                background.transform.SetParent(transform, false);
                background.transform.SetAsFirstSibling();
            }
            var camera = GetComponent<Camera>();
            if (camera != null) camera.fieldOfView = DeviceFieldOfView;
            VuforiaARController.Instance.CameraRunning(this);
        }

        private void OnDestroy() { VuforiaARController.Instance.CameraDestroyed(this); }
    }
}
