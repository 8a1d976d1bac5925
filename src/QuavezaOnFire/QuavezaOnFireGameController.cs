/*
 * Runs a match-lighting game. StartGame turns on the gyro camera, ambient light and looping audio,
 * resets the fire, matches and UI, then enters Gaming. EasyTouch taps on objects named Match send
 * that match flying into the fire, grow the fire, and raise the voiceover volume in steps. In
 * Gaming, Update watches the tap counter; at three taps it starts a coroutine that shows the model
 * after one second and, two seconds later, enters Finished, which hides the UI and raises
 * GameEnded. StopGame shuts down AR, the gyro and the audio, and the exit button also raises
 * GameExited.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.VoidAR;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.QuavezaOnFire
{
    public class QuavezaOnFireGameController : MonoBehaviour, IGameController
    {
        public GameObject RootGameObject => gameObject;
        
        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameExited;
        public event EventHandler GameStarted;
        public enum GameState
        {
            Locating,
            Ready,
            Gaming,
            Finished
        }
    
#pragma warning disable 0649
        [Header("GameControlProperty"), SerializeField]
        private GameObject _gameViewUI;
        [SerializeField]
        private GyroGameraRot _gyroCamera;
        [SerializeField]
        private VoidARCamera _voidArCamera;
        [SerializeField]
        private Button _exitButton;
        [SerializeField]
        private Button _restartButton;

        [Header("PlayingProperty"), SerializeField]
        private GameObject _fire;
        [SerializeField]
        private Transform _matchRoot;
        [SerializeField]
        private GameObject _quavezaModel;
        [SerializeField]
        private Text _hitText;
        [SerializeField]
        private AudioSource _bgmAudioSource;
        [SerializeField]
        private AudioSource _voiceoverAudioSource;
#pragma warning restore 0649
    
        /// <summary>
        /// Starts as Locating, the enum's default. The tap handler does not check the state, but
        /// PrepareNewGame clears any early taps.
        /// </summary>
        private GameState _currentState;
        /// <summary>
        /// Accepted taps since the last reset; cleared by PrepareNewGame and again in Update when
        /// it reaches three.
        /// </summary>
        private int _tapCount;
        /// <summary>
        /// Matches still in flight, so a second tap on the same match during its tween is not
        /// counted again.
        /// </summary>
        private readonly List<GameObject> _flyingMatches = new List<GameObject>();

        private void Start()
        {
            _exitButton.onClick.AddListener(OnExitButtonClicked);
            _restartButton.onClick.AddListener(RestartGame);
        }

        private void OnExitButtonClicked()
        {
            StopGame();
            GameExited?.Invoke(this, EventArgs.Empty);
        }

        private void Update()
        {
            switch (_currentState)
            {
                case GameState.Locating:
                    break;
                case GameState.Ready:
                    break;
                case GameState.Gaming:
                    // At three accepted taps the reveal starts unless the model is already
                    // visible, and the counter returns to zero either way.
                    if (_tapCount >= 3)
                    {
                        if (!_quavezaModel.activeSelf)
                        {
                            StartCoroutine(ShowQuaveza());
                        }
                        _tapCount = 0;
                    }
                    break;
            }
        }

        private void ShowGame()
        {
            RenderSettings.ambientLight = new Color(0.38f, 0.38f, 0.38f, 1);
            _quavezaModel.SetActive(false);
            _bgmAudioSource.loop = true;
            _bgmAudioSource.Play();
            _voiceoverAudioSource.loop = true;
            _voiceoverAudioSource.Play();
        }

        private void EnterLocate()
        {
            _currentState = GameState.Locating;
            _gyroCamera.SetGyroEnable(true);
        
            ShowGame();
        }

        private void EnterReady()
        {
            _currentState = GameState.Ready;
        }

        private void EnterGaming()
        {
            _currentState = GameState.Gaming;
        
        }
        private void EnterFinish()
        {
            _currentState = GameState.Finished;
        
            // Called from the ShowQuaveza coroutine, so GameEnded is raised from inside that
            // coroutine.
            FinishGame();
        }

        private void ShowGameUI(bool visible)
        {
            _gameViewUI.SetActive(visible);
        
        }

        public void PrepareGame()
        {
            EnterLocate();
        }
    
        private void PrepareNewGame()
        {
            // The fire restarts at scale 0.2 and each landed match adds 0.2, so after three
            // matches it reaches 0.8.
            _fire.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
            _voiceoverAudioSource.volume = 0.2f;

            for (int i = 0; i < _matchRoot.childCount; i++)
            {
                // Children line up along local Y (child 0 at -2, child 1 at 0, child 2 at 2) and
                // are reactivated after an earlier round hid them.
                _matchRoot.GetChild(i).localPosition = new Vector3(0,-2+i*2,0);
                _matchRoot.GetChild(i).gameObject.SetActive(true);
            }
            _quavezaModel.SetActive(false);
            ShowGameUI(true);
            _hitText.text = "请点击火柴！";
            _tapCount = 0;
        }

        public void StartGame()
        {
            // Start and restart both redo the locate setup, so a restart also re-enables the gyro
            // and replays the looping audio.
            PrepareGame();
            PrepareNewGame();
            EnterGaming();
        }
        
        private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();
        private void FinishGame()
        {
            ShowGameUI(false);
            if (GameEnded != null)
            {
                GameEnded.Invoke(this, _gameResultEventArgs);
            }
        }

        public void StopGame()
        {
            _voidArCamera.StopAR();
            _gyroCamera.SetGyroEnable(false);
            _bgmAudioSource.Stop();
            _voiceoverAudioSource.Stop();
        }
    
        public void RestartGame()
        {
            StartGame();
        }

        private void OnEnable()
        {
            // The tap subscription follows the component's enabled state, so taps are ignored
            // while it is disabled.
            EasyTouch.On_SimpleTap += On_SimpleTap;
        }
        
        private void OnDisable()
        {
            EasyTouch.On_SimpleTap -= On_SimpleTap;
        }
        
        private void On_SimpleTap(Gesture gesture)
        {
            // Only objects named exactly "Match" count, and a match already flying to the fire does
            // not count again; other picked objects are ignored.
            if (gesture.pickedObject != null && gesture.pickedObject.name == "Match" && !_flyingMatches.Contains(gesture.pickedObject))
            {
                var match = gesture.pickedObject;
                _flyingMatches.Add(match);

                // On the first three taps after a reset, the volume steps 0.2 → 0.3 → 0.6 → 1.0;
                // at 1.0 no branch matches, so it stays there.
                if (_voiceoverAudioSource.volume < 0.3f)
                {
                    _voiceoverAudioSource.volume = 0.3f;
                }
                else if (_voiceoverAudioSource.volume >= 0.3f && _voiceoverAudioSource.volume < 0.6f)
                {
                    _voiceoverAudioSource.volume = 0.6f;
                }
                else if (_voiceoverAudioSource.volume >= 0.6f && _voiceoverAudioSource.volume < 1.0f)
                {
                    _voiceoverAudioSource.volume = 1.0f;
                }
                
                StartCoroutine(MatchMove(match));
                
                // Counted at tap time, not on landing, so Update can start the reveal while the
                // last match is still flying.
                _tapCount++;
            }
        }

        private IEnumerator MatchMove(GameObject match)
        {
            // The tween and the wait both last 0.5 s, so the fire grows and the match hides as the
            // tween ends.
            match.transform.DOMove(_fire.transform.position, 0.5f);

            yield return new WaitForSeconds(0.5f);

            _fire.transform.localScale += new Vector3(0.2f,0.2f,0.2f);
            match.SetActive(false);
            // Removing the match lets the same object be tapped again once a new round reactivates
            // it.
            _flyingMatches.Remove(match);

        }
        
        private IEnumerator ShowQuaveza()
        {
            yield return new WaitForSeconds(1.0f);

            _quavezaModel.SetActive(true);

            yield return new WaitForSeconds(2.0f);
            
            EnterFinish();

        }
    }
}
