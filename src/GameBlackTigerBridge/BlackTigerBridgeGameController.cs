/*
 * Implements IGameController for the tiger game by wiring together the tiger intro, the state
 * controller, the AR and gyro cameras, the rotation tips and the sound. StartGame calls
 * PrepareGame, which starts AR, copies the AR camera's field of view to the gyro camera, starts
 * the intro and points the rotation tips at the tiger model. StartGame then hooks StartFinish to
 * the intro's completion, and StartFinish hands over to the state controller at GameStart. When
 * the state controller reports the end, StopGame raises GameEnded. RestartGame returns to the
 * intro without running PrepareGame again.
 */
using System;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.VoidAR;
using UnityEngine;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
    /// <summary>GameController: init,start and stop entry game.</summary>
    public class BlackTigerBridgeGameController : MonoBehaviour, IGameController
    {

        public event EventHandler<GameResultEventArgs> GameEnded;

        public event EventHandler GameStarted;

        public event EventHandler GameExited;

        public GameObject RootGameObject { get; private set; }

        [SerializeField]
        private TigerStartController _tigerStartController;
        [SerializeField]
        private TigerGameStateController _tigerGameStateController;

        [SerializeField]
        private VoidARCamera _voidArCamera;
        [SerializeField]
        private GyroCamera2 _gyroCamera2;

        [SerializeField]
        private RotationTips _rotationTips;

        [SerializeField]
        private TigerSoundController _tigerSoundController;
    


        /// <summary>prepare before game start</summary>
        public void PrepareGame()
        {
            Debug.Log("PrepareGame");
            RootGameObject = gameObject;

            // Assigned rather than added, so a repeated PrepareGame replaces this handler instead
            // of stacking it.
            _tigerGameStateController.OnTigerGameEnd = (object _, EventArgs __) =>
            {
                StopGame();
            };
            // Kept inactive until the intro finishes; StartFinish activates it.
            _tigerGameStateController.gameObject.SetActive(false);
            _voidArCamera.StartAR();

            // Copying the field of view makes the gyro camera show the scene at the same angle of
            // view as the AR camera.
            _gyroCamera2.GetComponent<Camera>().fieldOfView =
            _voidArCamera.GetComponent<Camera>().fieldOfView;//相机视角

            _tigerStartController.StartTiger();

            _rotationTips._targetPoint = _tigerStartController.ModelTransform;

            _gyroCamera2.SetGyroEnable(true);

        }

        public void StartGame()
        {
            Debug.Log("StartGame");
            PrepareGame();
            _tigerSoundController.PlayBackMusic();
            _tigerGameStateController.InitStateController();
            _tigerStartController.OnStartFinished += StartFinish;
        }

        //tigerStart完成之后
        private void StartFinish(object sender, EventArgs args)
        {
            // Hides the intro and the tips, then resets the state controller before entering
            // GameStart, so a restarted game begins from its initial state.
            _rotationTips.gameObject.SetActive(false);
            _tigerStartController.gameObject.SetActive(false);
            _tigerGameStateController.gameObject.SetActive(true);
            _tigerGameStateController.ResetStateController();
            _tigerGameStateController.ExecuteState(TigerGameState.GameStart);
        }

        public void StopGame()
        {
            Debug.Log("StopGame");

            // The result args carry no data; GameEnded only signals that the game is over.
            GameEnded?.Invoke(this, new GameResultEventArgs());
        }

        public void RestartGame()
        {
            Debug.Log("RestartGame");
            // Reverses StartFinish: the intro and tips come back and the state controller is
            // hidden, and the OnStartFinished subscription from StartGame leads back to
            // StartFinish.
            _rotationTips.gameObject.SetActive(true);
            _tigerStartController.gameObject.SetActive(true);
            _tigerStartController.StartTiger();
            _tigerGameStateController.gameObject.SetActive(false);
        }



    }

}
