/*
 * Runs a tap game that is gated by location. In the locating state, each frame asks the injected
 * gyro tag service where the scene lies relative to the fixed longitude and latitude, moves the
 * scene root there, and reveals the scene once the returned distance is at or below 10. While
 * gaming, the chaos object lights up after five taps on it, or after ten seconds with no tap.
 * Lighting it starts a coroutine that swaps to the movie camera and tweens it to a target, then
 * raises GameEnded. StartGame, which RestartGame also calls, resets the counters, the camera pose
 * and the animator flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.VoidAR;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Zenject;

namespace RENNOTIA.Town.CreationLegend
{
    /// <summary>
    /// State machine run from Update: Locating from StartGame until the scene is within range, then
    /// Ready, Gaming on the next frame, and Finished after the camera cinematic.
    /// </summary>
    public class GreationLegendGameController_gps : MonoBehaviour, IGameController
    {
        public enum GameState
        {
            Locating,
            Ready,
            Gaming,
            Finished
        }
        
        public GameObject RootGameObject => gameObject;

        [Header("GameControlProperty")]
        [SerializeField] private GameObject _sceneRoot;
        [SerializeField] private GameObject _gameViewUI;
        /// <summary>
        /// Target coordinates passed to the gyro tag service on each locating frame, longitude
        /// first.
        /// </summary>
        [SerializeField] private double _longitude;
        [SerializeField] private double _latitude;
        [SerializeField] private GyroCamera2 _gyroCamera;
        private IGyroTagService _gyroTagService;
        /// <summary>
        /// Filled through the out parameter of GetUnityPoint on each locating frame; Update
        /// compares it with 10 to leave the locating state.
        /// </summary>
        private float _distance;
        [SerializeField] private VoidARCamera _voidArCamera;
        /// <summary>
        /// Starts at Locating because that is the enum's default, so Update runs the locating step
        /// from the first frame, even before any StartGame call.
        /// </summary>
        private GameState _currentState;

        /// <summary>
        /// Zenject calls this at injection, so the serialized movie camera must already be
        /// assigned; its local position here becomes the pose that PrepareNewGame restores.
        /// </summary>
        [Inject]
        void Construct(IGyroTagService gyroTagService)
        {
            _gyroTagService = gyroTagService;
            _cameraStartPos = _movieCamera.transform.localPosition;
            _touchCollider.SetActive(true);
            // The scene stays hidden until ShowGame activates it once the device is within range.
            _sceneRoot.SetActive(false);
        }

        private void Start()
        {

        }

        private void Update()
        {
            switch (_currentState)
            {
                case GameState.Locating:
                    LocateScene();
                    // LocateScene has just refreshed the distance, so this check uses the current
                    // frame's value.
                    if (_distance <= 10)
                    {
                        EnterReady();
                    }

                    break;
                // Ready lasts a single frame: the next Update starts the game.
                case GameState.Ready:
                    EnterGaming();
                    break;
                // Finished has no case, so Update does nothing after the cinematic until StartGame
                // or RestartGame resets the state.
                case GameState.Gaming:
                    RestTime();
                    break;
            }
        }
        private void EnterLocate()
        {
            _currentState = GameState.Locating;
            _gyroCamera.SetGyroEnable(true);
            _hitText.text = "请移动到大牌坊10米内!";
            Debug.Log("GameState:" + _currentState);
        }

        private void EnterReady()
        {
            _currentState = GameState.Ready;
            Debug.Log("GameState:" + _currentState);
            ShowGame();
        }

        private void EnterGaming()
        {
            _currentState = GameState.Gaming;
            Debug.Log("GameState:" + _currentState);
        }

        private void EnterFinish()
        {
            _currentState = GameState.Finished;
            Debug.Log("GameState:" + _currentState);
            FinishGame();
        }

        private void ShowGame()
        {
            // A grey ambient light of 0.38 in each colour channel is applied as the scene appears.
            RenderSettings.ambientLight = new Color(0.38f, 0.38f, 0.38f, 1);
            _sceneRoot.SetActive(true);
            _hitText.text = "请开始游戏!";
        }

        private void ShowLocating()
        {
            
        }

        /// <summary>
        /// Runs every frame while locating, so the scene root keeps following the point returned
        /// for the target coordinates.
        /// </summary>
        private void LocateScene()
        {
            Debug.Log("gps");
            var point = _gyroTagService.GetUnityPoint(_longitude,_latitude,out _distance);
            _sceneRoot.transform.localPosition = point;
        }

        void OnFind(VoidAREventData data)
        {
            
        }

        void OnLost(VoidAREventData data)
        {
            
        }

        private void ShowGameUI(bool visible)
        {
            _gameViewUI.SetActive(visible);
        }

        public void PrepareGame()
        {
            // EnterLocate turns the gyro on and sets the locating prompt; within StartGame,
            // PrepareNewGame runs next and overwrites that prompt.
            EnterLocate();
        }

        /// <summary>
        /// Restores everything a finished round changed: the touch collider, the animator's
        /// isBroken flag, the movie camera's start pose, the active camera, the UI, the countdown,
        /// the tick timer and the tap count.
        /// </summary>
        private void PrepareNewGame()
        {
            _touchCollider.SetActive(true);
            _chaosAnimator.SetBool("isBroken",false);
            _movieCamera.transform.localPosition = _cameraStartPos;
            _movieCamera.transform.localEulerAngles = Vector3.zero;
            _gpsCamera.gameObject.SetActive(true);
            _movieCamera.gameObject.SetActive(false);
            ShowGameUI(true);
            _hitText.text = "请点击屏幕！";
            // Ten one-second ticks of RestTime pass before the object lights up on its own.
            _restTimeCount = 10;
            _time = 0;
            _tabCount = 0;
        }

        public void StartGame()
        {
            PrepareGame();
            PrepareNewGame();
        }

        private void FinishGame()
        {
            _touchCollider.SetActive(false);
            ShowGameUI(false);
            // The same args instance is passed on every finish.
            GameEnded?.Invoke(this, _gameResultEventArgs);
        }

        public void StopGame()
        {
            // Stops AR and the gyro but leaves the state unchanged, so Update goes on acting on
            // the current state.
            _voidArCamera.StopAR();
            _gyroCamera.SetGyroEnable(false);
        }

        public void RestartGame()
        {
            // The restart triggers are set before StartGame resets the flags and the camera.
            _chaosAnimator.SetTrigger("restart");
            _tianShenAnimator.SetTrigger("restart");
            StartGame();
        }

        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameExited;
        public event EventHandler GameStarted;

        #region EasyTouch

        /// <summary>
        /// Tap handling follows the component's enabled state, so On_SimpleTap receives taps only
        /// while the component is enabled.
        /// </summary>
        void OnEnable(){
            // Subscribe ...
            EasyTouch.On_SimpleTap += On_SimpleTap;
        }
        
        void OnDisable(){
            // Unsubscribe ...
            EasyTouch.On_SimpleTap -= On_SimpleTap;
        }

        /// <summary>
        /// Simple tap 
        /// </summary>
        /// <param name="gesture"></param>
        void On_SimpleTap(Gesture gesture)
        {
            // Taps that hit no collider are ignored.
            if (gesture.pickedObject!=null)
            {
                // is touch on the collider attach to game object ?
                if (gesture.pickedObject.tag=="chaos")
                {
                    // Taps after the fifth or after the countdown lit the object are ignored, so
                    // ChaosLighten runs once a game.
                    if (_tabCount>=5 || _restTimeCount<0)
                    {
                        return;
                    }
                    _chaosAnimator.SetTrigger("Tab");
                    _tabCount++;
                    // Taps one to four show the prompt and clear isBroken; the fifth tap calls
                    // ChaosLighten.
                    if (_tabCount>=5)
                    {
                        ChaosLighten();
                    }
                    else
                    {
                        _hitText.text = "请点击5次";
                        _chaosAnimator.SetBool("isBroken",false);
                    }
                }
            }
        }
        #endregion
        
        [Header("PlayingProperty")]
        [SerializeField] private Text _hitText;
        [SerializeField] private Animator _chaosAnimator;
        [SerializeField] private Animator _tianShenAnimator;
        [SerializeField] private Camera _movieCamera;
        [SerializeField] private Transform _cameraTarget;
        [SerializeField] private Camera _gpsCamera;
        [SerializeField] private GameObject _touchCollider;
        private Vector3 _cameraStartPos;
        private float _time;
        private int _tabCount;
        private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();
        private int _restTimeCount = 10;
        
        /// <summary>
        /// Both the fifth tap and the countdown end here; the state stays Gaming until CameraRot
        /// finishes.
        /// </summary>
        private void ChaosLighten()
        {
            _chaosAnimator.SetBool("isBroken",true);
            StartCoroutine(CameraRot());
        }
        
        /// <summary>
        /// Timeline: 4 s of animation, then the cameras swap and both tweens run for 2 s, then 3 s
        /// more. EnterFinish therefore comes about 7 s after lighting, 1 s after the tweens end.
        /// </summary>
        private IEnumerator CameraRot()
        {
            yield return new WaitForSeconds(4f);
            _movieCamera.gameObject.SetActive(true);
            _gpsCamera.gameObject.SetActive(false);
            _movieCamera.transform.DOMove(_cameraTarget.localPosition, 2f);
            _movieCamera.transform.DOLocalRotate(_cameraTarget.localEulerAngles, 2);
            yield return new WaitForSeconds(3f);
            Debug.Log("Finish!");
            EnterFinish();
        }
        
        /// <summary>
        /// The countdown advances only while no tap has landed, so the first tap freezes it at its
        /// current value.
        /// </summary>
        private void RestTime()
        {
            _time += Time.deltaTime;
            if (_tabCount == 0)
            {
                if (_time >= 1)
                {
                    if (_restTimeCount>0)
                    {
                        _restTimeCount--;
                    }

                    // _time is set to zero instead of being reduced by one, so the fraction past
                    // the second is dropped and each tick lasts at least one second.
                    _time = 0;
                }

                // Example: starting from 10, ten ticks bring the count to 0 after about 10 s with
                // no tap, and this block then runs once.
                if (_restTimeCount==0)
                {
                    _chaosAnimator.SetTrigger("Tab");
                    ChaosLighten();
                    // Setting -1 keeps this block from running again, because the decrement above
                    // never goes below 0, and it makes On_SimpleTap ignore later taps.
                    _restTimeCount = -1;
                }
            }
        }
    }
}
