/*
 * Connects the Wangjianglou scene to the IGameController contract through a NodeCanvas state
 * machine. StartGame and RestartGame both send StartEvent. Exiting stops the music, sends
 * StopEvent and then raises GameExited. The machine's action tasks read the public fields and call
 * RaisePreparedEvent and RaiseFinishedEvent.
 */
using System;

using Zenject;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;

using NodeCanvas.StateMachines;

using RENNOTIA.Town.Games;

namespace RENNOTIA.Town.Wangjianglou
{
    public class WangjianglouFSMController : MonoBehaviour,IGameController
    {
        
		#region Event
		private const string LocatedEvent = "LocatedEvent";
		private const string StartEvent = "StartEvent";
		private const string StopEvent = "StopEvent";
		#endregion

		#region Properties

		public GameObject RootGameObject
		{
			get{
				return gameObject;
			}
		}
		#endregion

		#region IGameController members

        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameStarted;
        public event EventHandler GameExited;


        #endregion

        
        #region Field

		[SerializeField]
		private Button _exitButton;
		[SerializeField]
		private Button _restartButton;

		public GameObject TrackerManager;
		public FSMOwner FSMController;
		public GameObject SceneRoot;

		public PlayableDirector PlayableDirector;


		public AudioSource BgmAudioSource;

		/// <summary>
		/// The same instance is passed on every finish, and nothing here sets its fields.
		/// </summary>
		private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();

		#endregion

        #region Method

		public void RestartGame()
		{
			FSMController.SendEvent(StartEvent);
		}

        public void StartGame(){
			FSMController.SendEvent(StartEvent);
        }

		public void StopGame()
		{
			this.BgmAudioSource.Stop();
			FSMController.SendEvent(StopEvent);
		}

        /// <summary>
        /// Zenject calls this method during injection, so the buttons do nothing until the object
        /// has been injected.
        /// </summary>
        [Inject]
        void Construct(){
            _exitButton.onClick.AddListener(OnExitButtonClicked);
            _restartButton.onClick.AddListener(RestartGame);
        }

		/// <summary>
		/// StopGame runs first, so the music and the machine are already stopped when GameExited
		/// listeners react.
		/// </summary>
		private void OnExitButtonClicked()
		{
			StopGame();
			GameExited?.Invoke(this, EventArgs.Empty);
		}

		public void RaisePreparedEvent()
		{
			
		}

		public void RaiseFinishedEvent(){
			if(GameEnded!=null){
				GameEnded(this,_gameResultEventArgs);
			}
		}

        #endregion
    }
}
