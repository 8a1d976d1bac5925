/*
 * Drives the water square game as a MonoBehaviour. StartGame enters the locating state (props
 * hidden, gyro camera on, ambient light set, music started), resets the girl, props and timeline,
 * then switches to the gaming state. While gaming, Update dispatches on the current step: the
 * start timeline plays, and each time a timeline finishes, a prop appears. Tapping that prop,
 * matched by object name through EasyTouch, walks the girl to the next well and plays that well's
 * timeline, so the chain runs water bailer, basket, washboard. When the third well's timeline
 * finishes, the game enters the finished state and raises GameEnded.
 */
using System;
using System.Collections;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.VoidAR;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace RENNOTIA.Town.WaterSquare
{
    /// <summary>
    /// 水广场游戏
    /// </summary>
    public class WaterSquareGameController : MonoBehaviour,IGameController
    {
        /// <summary>
        /// 游戏状态
        /// </summary>
        public enum GameState
        {
            Locating,
            Gaming,
            Finished,
        }
        /// <summary>
        /// 游戏进行环节
        /// </summary>
        public enum PlayingState
        {
            /// <summary>
            /// Steps in play order: Start shows the water bailer, FirstWell the basket, SecondWell
            /// the washboard, and ThirdWell finishes the game.
            /// </summary>
            Start,
            FirstWell,
            SecondWell,
            ThirdWell,
            None,
        }

        [Header("GameControlProperty")]
        [SerializeField]
        private GyroGameraRot _gyroCamera;
        [SerializeField]
        private VoidARCamera _voidArCamera;

        private PlayingState _currentPlayingState;
        
        private GameState _currentGameState;

        /// <summary>
        /// One instance, passed to every GameEnded raise.
        /// </summary>
        private GameResultEventArgs _gameResultEventArgs=new GameResultEventArgs();
        
        public event EventHandler<GameResultEventArgs> GameEnded;

        public event EventHandler GameExited;
        public event EventHandler GameStarted;

        public GameObject RootGameObject
        {
            get { return gameObject; }
        }

        [SerializeField]
        private TimelineAsset _startTimeline;
        [SerializeField]
        private TimelineAsset _firstWellTimeline;
        [SerializeField]
        private TimelineAsset _secondWellTimeline;
        [SerializeField]
        private TimelineAsset _thirdWellTimeline;

        [SerializeField]
        private PlayableDirector _playableDirector;
        [SerializeField]
        private Animator _girlModelAnimator;
        [SerializeField]
        private Text _subtitleText;
        [SerializeField]
        private GameObject _waterBailer;
        [SerializeField]
        private GameObject _basket;
        [SerializeField]
        private GameObject _washboard;
        [SerializeField]
        private Transform _propLayer;
        [SerializeField]
        private GameObject _girlRoot;
        [SerializeField]
        private Transform _firstWellTransform;
        [SerializeField]
        private Transform _secondWellTransform;
        [SerializeField]
        private Transform _thirdWellTransform;
        [SerializeField]
        private AudioSource _bgmAudioSource;
        [SerializeField]
        private GameObject _showGirlEffect;

        /// <summary>
        /// Set once the water bailer is tapped, so OnPlayingStart does not show it again while the
        /// step is still Start; cleared for each new game.
        /// </summary>
        private bool _isWaterBailerTab=false;
        
        /// <summary>
        /// 场景初始化
        /// </summary>
        private void Start()
        {
            _girlRoot.transform.GetChild(0).gameObject.SetActive(false);
        }

        /// <summary>
        /// Entry to the locating state; StartGame calls it before resetting and switching to
        /// gaming.
        /// </summary>
        public void PrepareGame()
        {
            EnterLocate();
        }

        #region GameState

        private void EnterLocate()
        {
            _currentGameState = GameState.Locating;
            // Props stay hidden while locating; PrepareNewGame turns the layer back on.
            _propLayer.gameObject.SetActive(false);
            _gyroCamera.SetGyroEnable(true);
            ShowGame();
        }
        
        private void ShowGame()
        {
            // Fixed grey ambient light of 0.38 for the scene, with the music started alongside it.
            RenderSettings.ambientLight = new Color(0.38f,0.38f,0.38f,1);
            _bgmAudioSource.Play();
        }

        private void EnterGaming()
        {
            _currentGameState = GameState.Gaming;
            Debug.Log("PlayingState:" + _currentGameState);
        }
        
        public void EnterFinish()
        {
            _currentGameState = GameState.Finished;
            Debug.Log("PlayingState:" + _currentGameState);
            // The state is Finished before GameEnded is raised, so Update stops dispatching steps.
            FinishGame();
        }

        private void FinishGame()
        {
            // The null check skips the raise when no handler is subscribed.
            if (GameEnded != null)
            {
                GameEnded(this, _gameResultEventArgs);
            }
        }

        #endregion
        
        #region Interface
        
        public void StartGame()
        {
            // All three run in one call, so the Locating state is replaced by Gaming in the same
            // frame.
            PrepareGame();
            PrepareNewGame();
            EnterGaming();
        }

        /// <summary>
        /// Stops AR, gyro and music but leaves the game and playing states unchanged.
        /// </summary>
        public void StopGame()
        {
            _voidArCamera.StopAR();
            _gyroCamera.SetGyroEnable(false);
            _bgmAudioSource.Stop();
        }

        public void RestartGame()
        {
            // A restart is a full StartGame, which also resets the girl, props and timeline.
            StartGame();
        }

        #endregion
        
        #region Gaming

        public void PrepareNewGame()
        {
            if (!_propLayer.gameObject.activeSelf)
            {
                _propLayer.gameObject.SetActive(true);
            }

            _isWaterBailerTab = false;
            // A walk still under way from an earlier game is stopped, so it cannot change this one.
            StopAllCoroutines();
            // Also kills the girl's move tween, so she is not pulled toward a well after the
            // reset.
            _girlRoot.transform.DOKill();
            
            _currentPlayingState= PlayingState.FirstWell;
            //对女孩的位置进行重置
            _girlRoot.transform.localPosition = Vector3.zero;
            _girlRoot.transform.localEulerAngles = Vector3.zero;

            // The step ends at Start and the director's asset is cleared below, so the next gaming
            // frame plays the start timeline from the beginning.
            _currentPlayingState = PlayingState.Start;
            ResetProps(_waterBailer);
            ResetProps(_basket);
            ResetProps(_washboard);

            _playableDirector.playableAsset = null;
            _girlModelAnimator.SetBool("isWalk",false);
        }
        
        /// <summary>
        /// 重置道具的位置
        /// </summary>
        /// <param name="gameObject"></param>
        private void ResetProps(GameObject gameObject)
        {
            // The parameter hides this component's own gameObject, so the reset and hide apply to
            // the prop passed in.
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localEulerAngles = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
            
            gameObject.SetActive(false);
        }
        
        private void Update()
        {
            // Only the Gaming state dispatches; each step handler polls the director once per
            // frame.
            switch (_currentGameState)
            {
                case GameState.Locating:
                    break;
                case GameState.Gaming:
                    switch (_currentPlayingState)
                    {
                        case PlayingState.Start:
                            OnPlayingStart();
                            break;
                        case PlayingState.FirstWell:
                            OnFirstWell();
                            break;
                        case PlayingState.SecondWell:
                            OnSecondWell();
                            break;
                        case PlayingState.ThirdWell:
                            OnThirdWell();
                            break;
                    }
                    break;
                case GameState.Finished:
                    break;
            }
        }

        private void OnEnable()
        {
            // Subscribed while enabled and removed in OnDisable, so taps are ignored while the
            // component is disabled.
            EasyTouch.On_SimpleTap += HandleSimpleTap;
        }

        private void OnDisable()
        {
            EasyTouch.On_SimpleTap -= HandleSimpleTap;
        }

        /// <summary>
        /// 游戏开始
        /// </summary>
        private void OnPlayingStart()
        {
            // With wrap mode None the director stops at the end of a timeline, and the Paused state
            // it leaves is how that end is detected.
            if (_playableDirector.playableAsset==null)
            {
                // No asset means nothing has played yet in this step, so the start timeline is
                // assigned and played once.
                _playableDirector.playableAsset = _startTimeline;
                _playableDirector.extrapolationMode = DirectorWrapMode.None;
                _playableDirector.Play();
            }
            else if (_playableDirector.state==PlayState.Paused)
            {
                //对playableTimeLine播放完毕后
                if (_isWaterBailerTab == false && _waterBailer.activeSelf == false)
                {
                    _showGirlEffect.SetActive(false);
                    _waterBailer.SetActive(true);
                    _playableDirector.Stop();
                }
            }
        }

        /// <summary>
        /// 水井
        /// </summary>
        private void OnFirstWell()
        {
            // The asset check waits until MoveGirlToWell has assigned this well's timeline;
            // clearing the asset after it ends keeps the basket from reappearing once it is
            // tapped.
            if (_playableDirector.playableAsset == _firstWellTimeline)
            {
                if (_playableDirector.state == PlayState.Paused)
                {
                    _basket.SetActive(true);
                    _playableDirector.Stop();
                    _playableDirector.playableAsset = null;
                }
            }
        }

        private void OnSecondWell()
        {
            // Same pattern as the first well, ending with the washboard shown.
            if (_playableDirector.playableAsset == _secondWellTimeline)
            {
                if (_playableDirector.state == PlayState.Paused)
                {
                    _washboard.SetActive(true);
                    _playableDirector.Stop();
                    _playableDirector.playableAsset = null;
                }
            }
        }

        private void OnThirdWell()
        {
            // The asset is not cleared here; EnterFinish leaves the Gaming state, so this fires
            // once.
            if (_playableDirector.playableAsset == _thirdWellTimeline)
            {
                if (_playableDirector.state == PlayState.Paused)
                {
                    EnterFinish();
                }
            }
        }

        #endregion

        #region Handle

        private void HandleSimpleTap(Gesture gesture)
        {
            // Taps that hit nothing, or an object with another name, do nothing; each prop name
            // hides that prop and starts the walk to its well.
            if (gesture.pickedObject != null)
            {
                var name = gesture.pickedObject.name;
                switch (name)
                {
                    case "WaterBailer":
                        _waterBailer.SetActive(false);
                        _isWaterBailerTab = true;
                        StartCoroutine(MoveGirlToWell(_firstWellTransform,_firstWellTimeline,PlayingState.FirstWell));
                        break;
                    case "Basket":
                        _basket.SetActive(false);
                        StartCoroutine(MoveGirlToWell(_secondWellTransform,_secondWellTimeline,PlayingState.SecondWell));
                        break;
                    case "Washboard":
                        _washboard.SetActive(false);
                        StartCoroutine(MoveGirlToWell(_thirdWellTransform,_thirdWellTimeline,PlayingState.ThirdWell));
                        break;
                }
            }
        }

        /// <summary>
        /// The girl faces the well and moves there over 4 seconds; after 3 seconds the walk
        /// animation stops and the well's timeline starts while the move finishes its last second.
        /// </summary>
        private IEnumerator MoveGirlToWell(Transform wellTransform,TimelineAsset timeline,PlayingState playingState)
        {
            _girlRoot.transform.LookAt(wellTransform);
            _girlModelAnimator.SetBool("isWalk",true);
            _girlRoot.transform.DOMove(wellTransform.position,4);

            yield return new WaitForSeconds(3);
            
            _girlModelAnimator.SetBool("isWalk",false);
            // The step changes only after the walk, so the well handler does not check the
            // director while she is still walking.
            _currentPlayingState = playingState;
            _playableDirector.playableAsset = timeline;
            _playableDirector.extrapolationMode = DirectorWrapMode.None;
            _playableDirector.Play();
        }
        
        #endregion
    }
}
