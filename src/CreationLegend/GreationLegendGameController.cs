/*
 * Runs a timed tap game in a gyro-steered view. PrepareGame or StartGame sets the state to
 * Locating, and Update then moves through Ready, where the scene, music and first voiceover start,
 * to Gaming, where a per-second countdown runs. Five taps on the object tagged "chaos", or ten
 * seconds with no tap, lighten it. A coroutine then switches to the movie camera and later enters
 * Finished, which hides the UI and raises GameEnded. The Update loop, the EasyTouch tap handler
 * and the coroutine share the state, tap count, timer and countdown, and PrepareNewGame resets
 * them for each round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.VoidAR;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using DG.Tweening;

namespace RENNOTIA.Town.CreationLegend
{
    public class GreationLegendGameController : MonoBehaviour, IGameController
    {
        [Header("GameControlProperty")]
        [SerializeField]
        private GameObject _sceneRoot;
        [SerializeField]
        private GameObject _gameViewUI;
        [SerializeField] 
        private GyroGameraRot _gyroCamera;
        [SerializeField]
        private VoidARCamera _voidArCamera;
        
        /// <summary>
        /// Starts as Locating, the enum's first member, so Update begins advancing to Ready on the
        /// first frame unless something changes the state before then.
        /// </summary>
        private GameState _currentState;
        /// <summary>
        /// The same instance is passed on every GameEnded, and nothing in this class sets its
        /// contents.
        /// </summary>
        private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();
        public GameObject RootGameObject { get { return this.gameObject; } }

        public enum GameState
        {
            Locating,
            Ready,
            Gaming,
            Finished
        }
        
        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameExited;
        public event EventHandler GameStarted;

        private void Start()
        {
            // The gyro camera's starting local position is cached here so that PrepareNewGame can
            // put the movie camera back at it after a round has moved it.
            _cameraStartPos = _gyroCamera.transform.localPosition;
            _touchCollider.SetActive(true);
            // The scene stays hidden until ShowGame runs on entering Ready.
            _sceneRoot.SetActive(false);
        }

        private void Update()
        {
            switch (_currentState)
            {
                // Locating and Ready each last a single frame: the next Update moves on to Ready,
                // then to Gaming. Finished does nothing per frame, and only Gaming runs the countdown.
                case GameState.Locating:
                    EnterReady();
                    break;
                case GameState.Ready:
                    EnterGaming();
                    break;
                case GameState.Gaming:
                    RestTime();
                    break;
            }
        }

        private void EnterLocate()
        {
            _currentState = GameState.Locating;
            _gyroCamera.gameObject.SetActive(true);
            _gyroCamera.SetGyroEnable(true);
            Debug.Log("GameState:" + _currentState );
        }

        private void EnterReady()
        {
            _currentState = GameState.Ready;
            Debug.Log("GameState:" + _currentState );
            ShowGame();
        }

        private void EnterGaming()
        {
            _currentState = GameState.Gaming;
            Debug.Log("GameState:" + _currentState );
        }

        private void EnterFinish()
        {
            _currentState = GameState.Finished;
            Debug.Log("GameState:" + _currentState );
            FinishGame();
        }

        private void ShowGame()
        {
            RenderSettings.ambientLight = new Color(0.38f,0.38f,0.38f,1);
            _sceneRoot.SetActive(true);
            _bgmAudioSource.loop = true;
            _bgmAudioSource.Play();
            _voiceoverAudioSource.loop = false;
            // Indices 0 to 3 of _voiceoverClips are used across the class, so the list needs at
            // least four clips.
            _voiceoverAudioSource.clip = _voiceoverClips[0];
            _voiceoverAudioSource.Play();
        }

        private void ShowGameUI(bool visible)
        {
            _gameViewUI.SetActive(visible);
        }
        
        public void PrepareGame()
        {
            EnterLocate();
        }

        /// <summary>
        /// Resets the round state. Restoring _restTimeCount to 10 matters because a timed-out round
        /// leaves it at -1, which would make the tap handler ignore every tap.
        /// </summary>
        private void PrepareNewGame()
        {
            _touchCollider.SetActive(true);
            _chaosAnimator.SetBool("isBroken", false);
            _movieCamera.transform.localPosition = _cameraStartPos;
            _movieCamera.transform.localEulerAngles = Vector3.zero;
            _movieCamera.gameObject.SetActive(false);
            _gyroCamera.gameObject.SetActive(true);
            ShowGameUI(true);
            
            _hitText.text = "请点击屏幕！";
            _restTimeCount = 10;
            _time = 0;
            _tabCount = 0;
        }

        public void StartGame()
        {
            // PrepareGame sets the state to Locating before the reset, so two Update calls pass
            // before Gaming and the countdown begin.
            PrepareGame();
            PrepareNewGame();
        }

        private void FinishGame()
        {
            _touchCollider.SetActive(false);
            ShowGameUI(false);
            // The null check covers the case where no handler has subscribed.
            if (GameEnded != null)
            {
                GameEnded(this,_gameResultEventArgs);
            }
        }

        /// <summary>
        /// Stops audio, AR and gyro input but leaves _currentState unchanged, so Update keeps
        /// acting on whatever state it was in.
        /// </summary>
        public void StopGame()
        {
            _bgmAudioSource.Stop();
            _voidArCamera.StopAR();
            _gyroCamera.SetGyroEnable(false);
        }

        public void RestartGame()
        {
            // Both animators get their restart trigger before StartGame resets the rest of the
            // round.
            _chaosAnimator.SetTrigger("restart");
            _tianShenAnimator.SetTrigger("restart");
            StartGame();
        }
        
        #region GamePlaying

        [Header("PlayingProperty")]
        [SerializeField]
        private Text _hitText;
        [SerializeField]
        private Animator _chaosAnimator;
        [SerializeField]
        private Animator _tianShenAnimator;
        [SerializeField] 
        private Camera _movieCamera;
        [SerializeField]
        private Transform _cameraTarget;
        [SerializeField]
        private GameObject _touchCollider;
        [SerializeField]
        private AudioSource _bgmAudioSource;
        [SerializeField]
        private AudioSource _voiceoverAudioSource;
        [SerializeField]
        private List<AudioClip> _voiceoverClips;
    
        private Vector3 _cameraStartPos;
        private float _time;
        private int _tabCount;
        private int _restTimeCount = 10;

        private void OnEnable()
        {
            // The tap handler is attached only while the component is enabled and detached in
            // OnDisable, so a disabled controller gets no taps.
            EasyTouch.On_SimpleTap += On_SimpleTap;
        }

        private void OnDisable()
        {
            EasyTouch.On_SimpleTap -= On_SimpleTap;
        }

        private void On_SimpleTap(Gesture gesture)
        {
            if (gesture.pickedObject != null)
            {
                if (gesture.pickedObject.tag == "chaos")
                {
                    // Taps outside a game, after the fifth or after the countdown lit the object are
                    // ignored, so ChaosLighten runs once a game.
                    if (_tabCount >= 5 || _restTimeCount < 0 || _currentState != GameState.Gaming)
                    {
                        return;
                    }
                    // Each accepted tap fires the Tab trigger and restarts clip 1, even if it is
                    // still playing.
                    _chaosAnimator.SetTrigger("Tab");
                    _tabCount++;
                    _voiceoverAudioSource.clip = _voiceoverClips[1];
                    _voiceoverAudioSource.Play();
                    if (_tabCount >= 5)
                    {
                        ChaosLighten();
                    }
                    else
                    {
                        _hitText.text = "请点击5次";
                        _chaosAnimator.SetBool("isBroken", false);
                    }
                }
            }
        }

        private void ChaosLighten()
        {
            _chaosAnimator.SetBool("isBroken",true);
            _voiceoverAudioSource.clip = _voiceoverClips[2];
            _voiceoverAudioSource.Play();
            StartCoroutine(CameraRot());
        }

        /// <summary>
        /// The timeline after lightening runs a 4 s wait, a 2 s camera tween and a 3 s wait.
        /// Finished therefore comes 7 s after ChaosLighten, about 1 s after the tween ends.
        /// </summary>
        private IEnumerator CameraRot()
        {
            yield return new WaitForSeconds(4);
            _movieCamera.gameObject.SetActive(true);
            _gyroCamera.gameObject.SetActive(false);
            _movieCamera.transform.DOMove(_cameraTarget.localPosition, 2);
            _movieCamera.transform.DOLocalRotate(_cameraTarget.localEulerAngles, 2);
            _voiceoverAudioSource.clip = _voiceoverClips[3];
            _voiceoverAudioSource.Play();
            yield return new WaitForSeconds(3);
            Debug.Log("Finish!");
            EnterFinish();
        }

        /// <summary>
        /// Runs each frame while Gaming. The countdown only moves while no tap has landed, so the
        /// first tap freezes it.
        /// </summary>
        private void RestTime()
        {
            _time += Time.deltaTime;
            if (_tabCount == 0)
            {
                // Each time the accumulated time reaches 1 s, the countdown drops by one and the
                // accumulated time is reset to 0, dropping any overshoot. For example, 1.02 s
                // becomes 0, so ten ticks take slightly more than 10 s.
                if (_time >= 1)
                {
                    if (_restTimeCount > 0)
                    {
                        _restTimeCount--;
                    }
                    _time = 0;
                }

                if (_restTimeCount == 0)
                {
                    _chaosAnimator.SetTrigger("Tab");
                    ChaosLighten();
                    // Setting the count to -1 stops this branch from lightening again on later
                    // frames. It also makes the tap handler reject further taps.
                    _restTimeCount = -1;
                }
            }
        }

        #endregion
    }
}
