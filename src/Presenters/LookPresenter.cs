/*
 * Sets up the look screen after injection. InitLookPresenter puts the Vuforia camera on GameLayer,
 * hooks the back button to fire Exit, and builds and places the targets. It then copies the
 * Vuforia camera's field of view to the gyro camera.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Services;
using Vuforia;
using static RENNOTIA.Town.Signals.LookSignals;
using RENNOTIA.Town.UI;

namespace RENNOTIA.Town.Presenters
{
    public class LookPresenter : MonoBehaviour, ILookPresenter
    {
        [SerializeField] private TargetPresenter _targetPresenter;
        [SerializeField] private Button _backButton;
        private Camera _vuforiaCamera;
        private Exit _exitSignal;

        [Inject]
        private void Construct(Exit exitSignal)
        {
            _exitSignal = exitSignal;
            // Looked up at injection time, so a VuforiaBehaviour with a Camera must already be in
            // the scene when this presenter is built.
            _vuforiaCamera = FindObjectOfType<VuforiaBehaviour>().GetComponent<Camera>();
        }
        
        public void InitLookPresenter()
        {
            this.SetVuforiaCullingMask();
            // Each call adds another listener, so calling InitLookPresenter twice makes one click
            // fire Exit twice.
            this._backButton.onClick.AddListener(this.FireExitSignal);
            this._targetPresenter.CreateTargets();
            this._targetPresenter.UpdateLocation();
            var mainCam = FindObjectOfType<GyroCamera2>().GetComponent<Camera>();
            mainCam.fieldOfView = this._vuforiaCamera.fieldOfView;
        }

        private void SetVuforiaCullingMask()
        {
            // The camera then renders only GameLayer, and every child moves onto that layer,
            // including inactive ones and the camera itself.
            this._vuforiaCamera.cullingMask = 1 << LayerMask.NameToLayer("GameLayer");
            foreach( Transform child in this._vuforiaCamera.GetComponentsInChildren<Transform>(true))
            {
                child.gameObject.layer = LayerMask.NameToLayer("GameLayer");
            }
        }

        private void FireExitSignal()
        {
            this._exitSignal.Fire();
        }
    }
}
