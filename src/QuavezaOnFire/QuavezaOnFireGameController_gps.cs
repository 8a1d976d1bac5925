/*
 * Runs the fire-basket game as an IGameController through a per-frame state machine. Zenject's
 * Construct injects the location service and the AR camera and hides the scene. StartGame enters
 * Locating, where each frame places the scene root from the set longitude and latitude until the
 * reported distance is at most 10. Ready then shows the scene, and Gaming waits for a basket tap,
 * or 10 idle seconds, to reveal the logo outline. When DrawLine reports IsFinished, FinishGame
 * plays the finish animation and raises GameEnded. EasyTouch's picking cameras switch between the
 * GPS and logo cameras along the way.
 */
using System;
using System.Collections;
using HedgehogTeam.EasyTouch;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.VoidAR;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.QuavezaOnFire
{
    public class QuavezaOnFireGameController_gps : MonoBehaviour, IGameController
    {
        public GameObject RootGameObject { get { return this.gameObject; } }

        public event EventHandler<GameResultEventArgs> GameEnded;

        public event EventHandler GameExited;

        public event EventHandler GameStarted;

        private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();

        [Header("GameControlProperty")]
        [SerializeField]
        private GameObject _sceneRoot;
        [SerializeField]
        private GameObject _gameViewUI;
        [SerializeField]
        private double _longitude;
        [SerializeField]
        private double _latitude;

        [SerializeField]
        private GyroCamera2 _gyroCamera;

        private IGyroTagService _gyroTagService;

        /// <summary>
        /// Distance reported by the location service for the set coordinates; Update leaves
        /// Locating once it is 10 or less.
        /// </summary>
        private float _distance;

        public enum GameState
        {
            Locating,
            Ready,
            Gaming,
            Finished,
        }

        //游戏状态 

        private GameState _currentState;

        private VoidARCamera _voidArCamera;

        [Inject]
        private void Construct(IGyroTagService gyroTagService, VoidARCamera voidArCamera)
        {
            _voidArCamera = voidArCamera;
            _gyroTagService = gyroTagService;
            // Runs when Zenject injects the dependencies; it shows the UI and hides the scene root
            // and the logo camera until the player is in range.
            ShowGameUI(true);
            _sceneRoot.SetActive(false);
            _logoCamera.gameObject.SetActive(false);
        }

        private void Update()
        {
            // _currentState starts at its default, Locating, so locating runs from the first
            // frame. Finished has no case, so after EnterFinish Update does nothing until
            // StartGame enters Locating again.
            switch (_currentState)
            {
                case GameState.Locating:
                    LocateScene();
                    if (_distance <= 10)
                    {
                        EnterReady();
                    }
                    break;
                // Ready lasts one frame; the next Update moves straight to Gaming.
                case GameState.Ready:
                    EnterGaming();
                    break;
                case GameState.Gaming:
                    if (_drawLine.IsFinished)
                    {
                        Debug.Log("finish");
                        // Deactivating the outline in the same step means EnterFinish runs only
                        // once.
                        if (_logoOutlineRoot.activeSelf)
                        {
                            _logoOutlineRoot.SetActive(false);
                            EnterFinish();
                        }
                    }
                    //游戏中
                    else
                    {
                        // Counts idle seconds only until the basket is tapped.
                        RestTime();
                    }
                    break;

            }

        }

        private void ShowGame()
        {
            RenderSettings.ambientLight = new Color(0.38f, 0.38f, 0.38f,1f);

            _sceneRoot.SetActive(true);

            // The character model stays hidden until the basket is tapped or the idle timer runs
            // out.
            _quavezaModel.SetActive(false);

        }

        private void LocateScene()
        {
            //从Tag获取当前位置
            Vector3 tagLocation = _gyroTagService.GetUnityPoint(_longitude, _latitude, out _distance);

            // Runs each frame while locating, so the scene root follows the point the service
            // returns for the set coordinates.
            _sceneRoot.transform.localPosition = tagLocation;

        }

        private void EnterLocate()
        {
            _currentState = GameState.Locating;
            _hitText.text = "请移动到距离火盆10米内!";
            // The gyro stays on from here until StopGame turns it off.
            _gyroCamera.SetGyroEnable(true);
        }

        private void EnterReady()
        {
            _currentState = GameState.Ready;

            _hitText.text = "请开启游戏!";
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

            StartCoroutine(FinishGame());

        }


        private void OnFind(VoidAREventData data)
        {

        }

        private void OnLost(VoidAREventData data)
        {

        }

        private void ShowGameUI(bool visible)
        {
            _gameViewUI.SetActive(visible);
        }

        /// <summary>prepare before game start</summary>
        public void PrepareGame()
        {
            EnterLocate();
        }

        private void PrepareNewGame()
        {
            // Clears the tap flag and restarts the 10-second idle countdown, so a new round can
            // auto-start again.
            _isTab = false;

            _restTimeCount = 10;

            _time = 0;

            _quavezaModel.SetActive(false);

            _logoCamera.gameObject.SetActive(false);

            _logoOutlineRoot.SetActive(true);

            // Touches are picked through the GPS camera until the basket tap or auto-start, when
            // the logo camera takes over for tracing.
            EasyTouch.AddCamera(_gpsCamera);

            _drawLine.PrepareNewGame();

            ShowGameUI(true);

            _hitText.text = "请点击火盆！";
        }

        private bool _isTab = false;

        public void StartGame()
        {
            PrepareGame();

            PrepareNewGame();

        }

        private IEnumerator FinishGame()
        {
            ShowGameUI(false);
            Animator quavezaAni = _quavezaModel.GetComponent<Animator>();
            // The finish trigger gets 3 seconds to play before the model is hidden and GameEnded
            // is raised.
            quavezaAni.SetTrigger("finish");
            yield return new WaitForSeconds(3f);
            _quavezaModel.SetActive(false);

            // Removes the logo camera that the tap or auto-start added; PrepareNewGame adds the
            // GPS camera back for the next round.
            EasyTouch.RemoveCamera(_logoCamera);
            if (GameEnded != null)
            {
                GameEnded(this, _gameResultEventArgs);
            }
        }

        public void StopGame()
        {
            // Stops only AR and the gyro; it neither changes _currentState nor raises GameEnded.
            _voidArCamera.StopAR();

            _gyroCamera.SetGyroEnable(false);
        }

        public void RestartGame()
        {
            StartGame();
        }

        //手指点击事件
        private void OnEnable()
        {
            EasyTouch.On_SimpleTap += On_SimpleTap;

        }
        private void OnDisable()
        {
            EasyTouch.On_SimpleTap -= On_SimpleTap;
        }


        private void On_SimpleTap(Gesture gesture)
        {
          
            // The !_isTab check counts only the first basket tap; later taps are ignored until
            // PrepareNewGame clears the flag.
            if (gesture.pickedObject != null && gesture.pickedObject.tag == "FireBasket" && !_isTab)
            {
                _quavezaModel.SetActive(true);
                Debug.Log("Tap");
                EasyTouch.RemoveCamera(_gpsCamera);
                EasyTouch.AddCamera(_logoCamera);
                StartCoroutine(ShowLogoOutline(true));
                _isTab = true;
                _hitText.text = "请顺时针沿图片描边";
            }
        }

        [Header("PlayingProperty")]
        [SerializeField]
        private DrawLine _drawLine;
        [SerializeField]
        private GameObject _quavezaModel;
        [SerializeField]
        private Text _hitText;
        [SerializeField]
        private GameObject _logoOutlineRoot;
        [SerializeField]
        private Camera _logoCamera;
        [SerializeField]
        private Camera _gpsCamera;

        private float _time = 0f;
        /// <summary>
        /// Counts down from 10, one step per accumulated second; it is set to -1 after the
        /// auto-start so the zero branch runs once.
        /// </summary>
        private int _restTimeCount = 10;

        /// <summary>
        /// After 10 untapped seconds this starts the outline as if tapped. It adds the frame time
        /// while running from Update, so the timing follows real seconds at any frame rate.
        /// </summary>
        private void RestTime()
        {
            if (!_isTab)
            {
                _time += Time.deltaTime;
                // For example, at 60 fps about 60 frames add up to 1 second, then one count is
                // taken and the accumulator goes back to 0, dropping the part over 1.
                if (_time >= 1)
                {
                    if (_restTimeCount > 0)
                    {
                        _restTimeCount -= 1;
                    }
                    _time = 0;
                }
                if (_restTimeCount == 0)
                {
                    _quavezaModel.SetActive(true);
                    Debug.Log("AutoStart");
                    EasyTouch.RemoveCamera(_gpsCamera);
                    EasyTouch.AddCamera(_logoCamera);
                    StartCoroutine(ShowLogoOutline(true));
                    // With -1, the zero check no longer fires on later frames, and the decrement
                    // above only runs while the count is positive.
                    _restTimeCount = -1;
                }
            }
        }

        private IEnumerator ShowLogoOutline(bool visible)
        {
            if (visible)
            {
                // The outline and its camera appear 3 seconds after the model is activated by the
                // tap or the idle timer.
                yield return new WaitForSeconds(3f);
                _logoCamera.gameObject.SetActive(true);
                _logoOutlineRoot.SetActive(true);
            }
        }

    }
}
