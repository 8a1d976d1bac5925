/*
 * Controls a timeline-driven water-square game whose flow lives in the NodeCanvas state machine
 * FSMController, which moves on when this class sends it string events. StartGame sends
 * StartEvent. Taps on the bailer, basket and washboard, picked by GameObject name through
 * EasyTouch, send their tapped events. MoveGirlToWell sends a reach event after walking the girl
 * toward a well. The other public methods reset props and girl, reveal each prop and play the
 * start and per-well timelines on one shared PlayableDirector, each replacing the asset set
 * before.
 */
using UnityEngine.Timeline;
using Zenject;

#pragma warning disable 169

namespace RENNOTIA.Town.WaterSquare
{
    using DG.Tweening;
    using HedgehogTeam.EasyTouch;
    using RENNOTIA.Town.Games;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Playables;
    using UnityEngine.UI;
    using global::NodeCanvas.StateMachines;

    public class WaterSquareGameControllerSlam : MonoBehaviour, IGameController
    {
        [Header("GameControlProperty")]
        [SerializeField] private GameObject _sceneRoot;
        [SerializeField] private GameObject _trackerManager;
        /// <summary>
        /// Passed to FSMController.SendEvent, so each string must match an event name the state
        /// machine listens for.
        /// </summary>
        private const string LocatedEvent = "LocatedEvent";
        private const string StartEvent = "StartEvent";
        private const string StopEvent = "StopEvent";
        private const string BailerTappedEvent = "BailerTappedEvent";
        private const string BasketTappedEvent = "BasketTappedEvent";
        private const string WashboardTappedEvent = "WashboardTappedEvent";
        private const string ReachFirstWellEvent = "ReachFirstWellEvent";
        private const string ReachSecondWellEvent = "ReachSecondWellEvent";
        private const string ReachThirdWellEvent = "ReachThirdWellEvent";

        [Header("GamePlayingProperty")] 
        [SerializeField] private TimelineAsset _startTimeline;
        [SerializeField] private TimelineAsset _firstWellTimeline;
        [SerializeField] private TimelineAsset _secondWellTimeline;
        [SerializeField] private TimelineAsset _thirdWellTimeline;
        [SerializeField] private PlayableDirector _playableDirector;
        [SerializeField] private Animator _girlModelAnimator;
        [SerializeField] private Text _subtitleText;

        [SerializeField] private GameObject _waterBailer;
        [SerializeField] private GameObject _basket;
        [SerializeField] private GameObject _washboard;

        [SerializeField] private Transform _propLayer;

        [SerializeField] private GameObject _girlRoot;
        [SerializeField] private Transform _firstWellTransform;
        [SerializeField] private Transform _secondWellTransform;
        [SerializeField] private Transform _thirdWellTransform;

        [SerializeField] private AudioSource _bgmAudioSource;

        [SerializeField] private GameObject _showGirlEffect;

        [SerializeField] private Transform _root;

        public FSMOwner FSMController;

        /// <summary>
        /// Read by OnPlayingStart to hold back the bailer; PrepareNewGame clears it.
        /// </summary>
        private bool _isWaterBailerTab;

        /// <summary>
        /// One instance is reused for every GameEnded raise and is not filled in here.
        /// </summary>
        private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();

        public GameObject RootGameObject
        {
            get { return gameObject; }
        }

        public event EventHandler<GameResultEventArgs> GameEnded;

        public event EventHandler GameExited;

        public event EventHandler GameStarted;

        [Inject]
        private void Construct()
        {
        }

        public void PrepareGame()
        {
        }

        public void EnterLocate()
        {
            RenderSettings.ambientLight = new Color(0.38f, 0.38f, 0.38f, 1f);
            // Hides the game scene and turns on the tracker manager for the locate phase.
            _sceneRoot.SetActive(false);
            _trackerManager.SetActive(true);
        }

        /// <summary>
        /// Starts the music and hides the prop layer and the girl root's first child;
        /// PrepareNewGame shows the prop layer again.
        /// </summary>
        public void LocateGame()
        {
            _bgmAudioSource.Play();
            _propLayer.gameObject.SetActive(false);
            _girlRoot.transform.GetChild(0).gameObject.SetActive(false);
        }

        public void FinishGame()
        {
            if (GameEnded != null)
            {
                GameEnded(this, _gameResultEventArgs);
            }
        }

        public void StartGame()
        {
            FSMController.SendEvent(StartEvent);
        }

        public void StopGame()
        {
            _bgmAudioSource.Stop();
        }

        /// <summary>
        /// Same as StartGame: only StartEvent is sent, and resetting is done in PrepareNewGame.
        /// </summary>
        public void RestartGame()
        {
            StartGame();
        }

        /// <summary>
        /// Returns to the opening layout: props at their local origin and hidden, the girl at her
        /// parent's origin, and no timeline assigned, so the next OnPlayingStart plays the start
        /// timeline again.
        /// </summary>
        public void PrepareNewGame()
        {
            if (!_propLayer.gameObject.activeSelf)
            {
                _propLayer.gameObject.SetActive(true);
            }
            _isWaterBailerTab = false;
            _girlRoot.transform.localPosition = Vector3.zero;
            _girlRoot.transform.localEulerAngles = Vector3.zero;
            ResetProps(_waterBailer);
            ResetProps(_basket);
            ResetProps(_washboard);
            _playableDirector.playableAsset = null;
            _girlModelAnimator.SetBool("isWalk", false);
        }

        public void BeginGame()
        {
            // Wrap mode None lets the director stop when the timeline ends instead of holding or
            // looping, which CheckBeginPlayableFinished waits for.
            _playableDirector.playableAsset = _startTimeline;
            _playableDirector.extrapolationMode = DirectorWrapMode.None;
            _playableDirector.Play();
        }

        public bool CheckBeginPlayableFinished()
        {
            // A director that is not playing, including one whose timeline has ended, reads as
            // Paused, so this is also true before BeginGame.
            return _playableDirector.state == PlayState.Paused;
        }

        public void ShowBailer()
        {
            _showGirlEffect.SetActive(false);
            _waterBailer.SetActive(true);
            _playableDirector.Stop();
        }

        public void ShowBasket()
        {
            _basket.SetActive(true);
            _playableDirector.Stop();
            // Unlike ShowBailer, the asset is cleared, so a later OnPlayingStart takes its first
            // branch and plays the start timeline.
            _playableDirector.playableAsset = null;
        }

        public void ShowWashboard()
        {
            _washboard.SetActive(true);
            _playableDirector.Stop();
            _playableDirector.playableAsset = null;
        }

        /// <summary>
        /// The parameter hides the component's gameObject property, so every line here acts on the
        /// prop passed in.
        /// </summary>
        private void ResetProps(GameObject gameObject)
        {
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localEulerAngles = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // Paired with OnDisable so taps are handled only while this component is enabled.
            EasyTouch.On_SimpleTap += HandleSimpleTap;
        }

        private void OnDisable()
        {
            EasyTouch.On_SimpleTap -= HandleSimpleTap;
        }

        /// <summary>
        /// With no asset it starts the start timeline; once the director is no longer playing it
        /// reveals the bailer as ShowBailer does, unless the bailer is showing or _isWaterBailerTab
        /// is set.
        /// </summary>
        public void OnPlayingStart()
        {
            if (_playableDirector.playableAsset == null)
            {
                _playableDirector.playableAsset = _startTimeline;
                _playableDirector.extrapolationMode = DirectorWrapMode.None;
                _playableDirector.Play();
            }
            else if (_playableDirector.state == PlayState.Paused && !_isWaterBailerTab && !_waterBailer.activeSelf)
            {
                _showGirlEffect.SetActive(false);
                _waterBailer.SetActive(true);
                _playableDirector.Stop();
            }
        }

        private void OnBailerTapped()
        {
            // Hiding the prop before sending the event also keeps a second tap from picking it.
            _waterBailer.SetActive(false);
            FSMController.SendEvent(BailerTappedEvent);
        }

        public void MoveToFirstWell()
        {
            StartCoroutine(MoveGirlToWell(_firstWellTransform, ReachFirstWellEvent));
        }

        private void OnBasketTapped()
        {
            _basket.SetActive(false);
            FSMController.SendEvent(BasketTappedEvent);
        }

        public void MoveToSecondWell()
        {
            StartCoroutine(MoveGirlToWell(_secondWellTransform, ReachSecondWellEvent));
        }

        private void OnWashboardTapped()
        {
            _washboard.SetActive(false);
            FSMController.SendEvent(WashboardTappedEvent);
        }

        public void MoveToThirdWell()
        {
            StartCoroutine(MoveGirlToWell(_thirdWellTransform, ReachThirdWellEvent));
        }

        /// <summary>
        /// Props are matched by GameObject name, so they must be named WaterBailer, Basket and
        /// Washboard exactly; other objects and empty taps are ignored, and no game state is
        /// checked first.
        /// </summary>
        private void HandleSimpleTap(Gesture gesture)
        {
            if (gesture.pickedObject != null)
            {
                switch (gesture.pickedObject.name)
                {
                    case "WaterBailer":
                        OnBailerTapped();
                        break;
                    case "Basket":
                        OnBasketTapped();
                        break;
                    case "Washboard":
                        OnWashboardTapped();
                        break;
                }
            }
        }

        /// <summary>
        /// Each per-well timeline plays once with wrap mode None, replacing the asset assigned
        /// before.
        /// </summary>
        public void PlayFirstTimeline()
        {
            _playableDirector.playableAsset = _firstWellTimeline;
            _playableDirector.extrapolationMode = DirectorWrapMode.None;
            _playableDirector.Play();
        }

        public void PlaySecondTimeline()
        {
            _playableDirector.playableAsset = _secondWellTimeline;
            _playableDirector.extrapolationMode = DirectorWrapMode.None;
            _playableDirector.Play();
        }

        public void PlayThirdTimeline()
        {
            _playableDirector.playableAsset = _thirdWellTimeline;
            _playableDirector.extrapolationMode = DirectorWrapMode.None;
            _playableDirector.Play();
        }

        /// <summary>
        /// Faces the girl to the well, sets the walk flag and starts a 4 s DOTween move; after 3 s
        /// the flag is cleared and the reach event is sent while the last second of the move still
        /// runs.
        /// </summary>
        private IEnumerator MoveGirlToWell(Transform wellTransform, string eventName)
        {
            _girlRoot.transform.LookAt(wellTransform);
            _girlModelAnimator.SetBool("isWalk", true);
            _girlRoot.transform.DOMove(wellTransform.position, 4f);
            yield return new WaitForSeconds(3f);
            _girlModelAnimator.SetBool("isWalk", false);
            FSMController.SendEvent(eventName);
        }
    }
}
