/*
 * Connects the game host to a NodeCanvas state machine. The IGameController calls become
 * StartEvent or StopEvent on FSMController, and RestartGame sends the same event as StartGame. The
 * state machine's actions read the public scene references here and call RaisePreparedEvent and
 * RaiseFinishedEvent back. Only the finished call raises anything, namely GameEnded with one
 * shared result object. GameStarted and GameExited are declared but not raised in this class.
 */
using System;
using System.Collections.Generic;
using RENNOTIA.Town.Games;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.LizhiBridge
{
    public class LizhiBridgeFSMController : MonoBehaviour, IGameController
    {
        private const string LocatedEvent = "LocatedEvent";
        private const string StartEvent = "StartEvent";
        private const string StopEvent = "StopEvent";

        #region Serialize

        public GameObject SceneRoot;
        public GameObject TrackerManager;

        public global::NodeCanvas.StateMachines.FSMOwner FSMController;
        public PlayableDirector PlayableDirector;
        public AudioSource BGMAudioSource;

        public List<Text> CoupleTexts;

        #endregion

        #region IGameController Implementation

        public GameObject RootGameObject
        {
            get { return gameObject; }
        }

        public event EventHandler GameStarted;
        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameExited;

        public void PrepareGame()
        {
        }

        public void RestartGame()
        {
            // Restart sends the same event as start, so the state machine sees no difference
            // between the two.
            FSMController.SendEvent(StartEvent);
        }

        public void StartGame()
        {
            FSMController.SendEvent(StartEvent);
        }

        public void StopGame()
        {
            FSMController.SendEvent(StopEvent);
        }

        #endregion

        [Inject]
        private void Construct()
        {
        }

        private void OnIndicatorButtonClicked()
        {
            FSMController.SendEvent(LocatedEvent);
        }

        /// <summary>
        /// Reused for every GameEnded raise, so handlers receive the same instance each time.
        /// </summary>
        private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();

        public void RaisePreparedEvent()
        {
        }

        public void RaiseFinishedEvent()
        {
            if (GameEnded != null)
            {
                GameEnded(this, _gameResultEventArgs);
            }
        }
    }
}
