/*
 * Adapts the embroidery scene to IGameController. PrepareGame raises GameStarted, hooks the exit
 * button to GameExited, and makes the save view's reward callback raise GameEnded with a fixed
 * score of 1000 and time of 100, close the save view and show the reward panel. StartGame only
 * calls PrepareGame. Stop, restart and episode requests are passed as named events to the
 * NodeCanvas state machine, whose action tasks run against this controller.
 */
using System;
using NodeCanvas.StateMachines;
using RENNOTIA.Town.Games;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.Embroidery
{
    public class EmbroideryGameController : MonoBehaviour, IGameController
    {
        /// <summary>
        /// These names go through FSMOwner.SendEvent, so they must match the event names the state
        /// machine listens for.
        /// </summary>
        private const string EpisodeEvent = "EpisodeEvent";
        private const string GameRestartEvent = "GameRestartEvent";
        private const string GameStopEvent = "GameStopEvent";
        
        [SerializeField] private Button _exitButton;
        [SerializeField] private SaveView _saveView;
        [SerializeField] private RewardPresenter _rewardPresenter;

        public FSMOwner FSMController;

        public event EventHandler<GameResultEventArgs> GameEnded;

        public event EventHandler GameExited;

        public GameObject RootGameObject { get; private set; }

        public void PrepareGame()
        {
            GameStarted?.Invoke(this, EventArgs.Empty);
            
            RootGameObject = gameObject;
            
            _exitButton.onClick.AddListener(() =>
            {
                GameExited?.Invoke(this, EventArgs.Empty);
            });

            _saveView.OnReward = (sender, args) =>
            {
                GameEnded?.Invoke(this, new GameResultEventArgs{Score=1000,Time = 100f});
                _saveView.Close();

                _rewardPresenter.SetAward(1000);
                _rewardPresenter.Open();
            };

            _rewardPresenter.OnCancel = (sender, args) =>
            {
                _rewardPresenter.Close();
            };
        }

        public event EventHandler GameStarted;

        public void StartGame()
        {
            PrepareGame();
        }

        public void StopGame()
        {
            FSMController.SendEvent(GameStopEvent);
            GameEnded?.Invoke(null, null);
        }

        public void RestartGame()
        {
            FSMController.SendEvent(GameRestartEvent);
        }

        public void SendEpisodeEvent()
        {
            FSMController.SendEvent(EpisodeEvent);
        }
    }
}
