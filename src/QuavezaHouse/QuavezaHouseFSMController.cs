/*
 * Connects the house scene to the game framework through IGameController and passes start, restart
 * and stop requests to a NodeCanvas state machine as named events. The state machine's action
 * tasks read this component's public scene references (director, timelines, camera, move target,
 * audio) and call back RaisePreparedEvent and RaiseFinishedEvent. The exit and restart buttons are
 * wired during Zenject injection, so they only respond after the container has called Construct.
 */
using NodeCanvas.StateMachines;
using RENNOTIA.Town.Games;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Zenject;
using Button = UnityEngine.UI.Button;

namespace RENNOTIA.Town.QuavezaHouse
{
    public class QuavezaHouseFSMController : MonoBehaviour, IGameController
    {
        #region fsm event
        /// <summary>
        /// Event names sent to the FSM with SendEvent; they must match the event names the state
        /// machine graph listens for.
        /// </summary>
        private const string LocatedEvent = "LocatedEvent";
        private const string StartEvent = "StartEvent";
        private const string StopEvent = "StopEvent";
        #endregion
        public GameObject RootGameObject => gameObject;
        public GameObject SceneRoot;
        public FSMOwner FSMController;
        public GameObject TrackerManager;
        public PlayableDirector PlayableDirector;
        public Transform Camera;
        public GameObject MoveTarget;
        public TimelineAsset BookTimeline;
        public TimelineAsset StartTimeline;
        public TimelineAsset YaolingTimeline;
        public AudioSource BgmAudioSourse;

        [SerializeField]
        private Button _exitButton;
        [SerializeField]
        private Button _restartButton;
        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameStarted;
        public event EventHandler GameExited;
        /// <summary>
        /// Sends the same event as StartGame, so a restart replays the state machine's start path.
        /// </summary>
        public void RestartGame()
        {
            FSMController.SendEvent(StartEvent);
        }

        public void StartGame()
        {
            FSMController.SendEvent(StartEvent);
        }

        public void StopGame()
        {
            // Music is stopped here directly, before the stop event reaches the state machine.
            BgmAudioSourse.Stop();
            FSMController.SendEvent(StopEvent);
        }
        /// <summary>
        /// One shared args instance, passed unchanged with every GameEnded raise.
        /// </summary>
        private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();

        [Inject]
        private void Construct()
        {
            _exitButton.onClick.AddListener(OnExitButtonClicked);
            _restartButton.onClick.AddListener(RestartGame);
        }

        private void OnExitButtonClicked()
        {
            StopGame();
            GameExited?.Invoke(this, EventArgs.Empty);
        }

        public void RaisePreparedEvent()
        {
        }

        public void RaiseFinishedEvent()
        {
            if (GameEnded != null)
            {
                GameEnded.Invoke(this, _gameResultEventArgs);
            }
        }
    }
}
