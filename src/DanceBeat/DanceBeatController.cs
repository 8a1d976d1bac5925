/*
 * Connects the dance game to a NodeCanvas state machine. PrepareGame wires presenter and
 * heart-manager callbacks so that restart, cancel, full-heart and bonus-finished signals become
 * named FSM events, and StartGame enables the FSM afterwards. Public methods start and stop the
 * normal and bonus heart phases, the music and its countdown, and the finish and reward panels.
 * When the countdown runs out the controller sends GameEndEvent to the FSM, and FinishDance
 * reports the heart points and the clip length through GameEnded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NodeCanvas.StateMachines;
using RENNOTIA.Town.Games;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace RENNOTIA.Town.DanceBeat
{
    public class DanceBeatController: MonoBehaviour, IGameController
    {
        public FSMOwner FSMController;

        [SerializeField] private AudioSource _backAudioSource;
        [SerializeField] private AudioSource _finishAudioSource;

        [SerializeField] private DancerPresenter _dancerPresenter;
        [SerializeField] private StageFXController _stageFxController;
        [SerializeField] private FinishPresenter _finishPresenter;
        [SerializeField] private HeartUIPresenter _heartUiPresenter;
        [SerializeField] private RewardPresenter _rewardPresenter;
        [SerializeField] private Button _exitButton;
        [SerializeField] private TimeView _timeView;
        
        public HeartDataManager HeartManager;
        /// <summary>
        /// Holds the running countdown so StartHeartBeat can stop it before starting another one.
        /// </summary>
        private IEnumerator IEFinishingGame;
        public GameObject RootGameObject
        {
            get;
            private set;
        }

        public void PrepareGame()
        {
            RootGameObject = gameObject;
            GameStarted?.Invoke(this, EventArgs.Empty);
            // Callbacks set with = replace earlier ones, but OnHeartFull and the exit button use
            // += and AddListener, so each PrepareGame call adds one more handler to those two.
            _finishPresenter.OnRestart = (sender, args) => FSMController.SendEvent(RestartEvent);
            _rewardPresenter.OnCancel = (sender, args) => FSMController.SendEvent(FinishEvent);
            _heartUiPresenter.OnHeartFull += (sender, args) => FSMController.SendEvent(BonusEvent);
            HeartManager.OnBonusFinished = (sender, args) => FSMController.SendEvent(NormalEvent);
            _exitButton.onClick.AddListener((() =>
            {
                GameExited?.Invoke(this,EventArgs.Empty);
            }));
        }

        /// <summary>
        /// These strings are what the FSM receives, so they must match the event names its
        /// transitions listen for.
        /// </summary>
        private const string LocateEvent = "LocateEvent";
        private const string NormalEvent = "NormalEvent";
        private const string BonusEvent = "BonusEvent";
        private const string RestartEvent = "RestartEvent";
        private const string FinishEvent = "FinishEvent";
        private const string GameEndEvent = "GameEndEvent";
        
        public void SendLocateEvent()
        {
            FSMController.SendEvent(LocateEvent);
        }
                
        public void StartGame()
        {
            PrepareGame();
            // The FSM is enabled only after PrepareGame, so the callbacks exist before any state
            // runs.
            FSMController.enabled = true;
        }

        public void RestartGame()
        {
            // Stops both heart generators and resets the hearts and panels; the music and the
            // countdown coroutine are left as they are.
            StopNormal();
            StopBonus();
            _heartUiPresenter.RestartGame();
            HeartManager.ResetGame();
            _finishPresenter.Close();
        }
        

        public void StartHeartBeat()
        {
            // Rewinding to 0 makes the track and the fresh countdown start together.
            _backAudioSource.time = 0;
            _backAudioSource.Play();
            if (IEFinishingGame != null)
            {
                StopCoroutine(IEFinishingGame);
            }

            IEFinishingGame = IEFinishGame();
            StartCoroutine(IEFinishingGame);
            _dancerPresenter.InitDancer();
        }

        IEnumerator IEFinishGame()
        {
            // Example: a 93.2 s clip gives 94 ticks showing 93 down to 0, and GameEndEvent is sent
            // about 94 s after the start.
            var count = Mathf.CeilToInt(_backAudioSource.clip.length);
            for (int i = 0; i < count; i++)
            {
                _timeView.SetTime(count-i-1);
                yield return new WaitForSeconds(1);
            }
            
            Debug.Log("Wait Finished");
            FSMController.SendEvent(GameEndEvent);
        }

        public void StartNormal()
        {
            _heartUiPresenter.ResetGame();
            HeartManager.StartCreatingHeart();
        }

        public void StopNormal()
        {
            HeartManager.StopCreatingHeart();
        }

        public void StartBonus()
        {
            _dancerPresenter.OnHeartFull();
            _stageFxController.OnHeartFull();
            HeartManager.StartCreatingBonus();
        }

        public void StopBonus()
        {
            _stageFxController.BackToNormal();
            
            HeartManager.StopCreatingBonus();
        }

        public void FinishDance()
        {
            _dancerPresenter.FinishDance();
            // The score and the reward both use the heart points; Time is the full clip length,
            // not the time actually played.
            GameEnded?.Invoke(this,new GameResultEventArgs
            {
                Score = _heartUiPresenter.GetPoints(),
                Time = _backAudioSource.clip.length,
            });
            
            _finishAudioSource.Play();
            _rewardPresenter.Open();
            _rewardPresenter.SetAward(_heartUiPresenter.GetPoints());
        }

        public void OpenFinish()
        {
            _rewardPresenter.Close();
            _finishPresenter.Open();
        }

        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameExited;
        public event EventHandler GameStarted;
    }
}
