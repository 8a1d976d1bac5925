/*
 * Runs the toast scene around a NodeCanvas state machine. StartGame wires the exit, restart and
 * reward-cancel handlers, hides both buttons and then enables the machine. The public step methods
 * mostly forward to the model presenter, while ShowPeople, LeadWelcome and the button and reward
 * handlers send events back into the machine through SendEvent. The run ends when LeadWelcome's
 * delayed GameEndedEvent reaches EndGame, which reports a result and opens the reward panel.
 * Cancelling the reward panel sends RestartEvent, and the restart button sends ResetEvent.
 */
using System;
using System.Collections;

using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

using NodeCanvas.StateMachines;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using RENNOTIA.Town.Common;
using RENNOTIA.Town.Games;


namespace RENNOTIA.Town.Toast
{

    /// <summary>
    /// 祝酒项目控制器
    /// Toast controller.
    /// </summary>
    public class ToastController : Singleton<ToastController>, IGameController
    {

        /// <summary>
        /// StartGame enables this owner, and every event the controller emits goes through it in
        /// SendEvent.
        /// </summary>
        public FSMOwner FSMController;

        #region Properties

  
        public BackSoundPresenter _backSoundPresenter;
        #endregion // Properties

        #region Fields

		[SerializeField]
		private Button _exitButton;
		[SerializeField]
		private Button _restartButton;

        [SerializeField]
        private ModelPresenter _modelPresenter;

        [SerializeField]
        private GameObject _stageFX;
        [SerializeField]
        private RewardPresenter _rewardPresenter;

        /// <summary>
        /// Seconds between LeadWelcome and the GameEndedEvent that its coroutine sends.
        /// </summary>
        private float _waitEndTime = 5f;

        #endregion // Fields

        #region IGameController Members

        public event EventHandler GameStarted;
        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameExited;

        /// <summary>
        /// Assigned in StartGame, so it reads null until StartGame has run.
        /// </summary>
        public GameObject RootGameObject
        {
            get;
            private set;
        }

		#endregion // IGameController Members

		#region Methods
        /// <summary>
        /// Sets scene-wide ambient lighting when the object loads, before StartGame runs.
        /// </summary>
        void Awake(){
            //建议所有照明 不在制作照明，用ambient
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
            RenderSettings.ambientLight = new Color(0.45f, 0.45f, 0.45f);
        }
        public void StartGame()
        {

			RootGameObject = gameObject;
			// Each call adds another listener, so calling StartGame twice would make one click
			// raise GameExited twice.
			_exitButton.onClick.AddListener(() =>
			{
				if (GameExited != null)
				{
					GameExited(this, EventArgs.Empty);
				}
			});
			_restartButton.onClick.AddListener(() =>
			{
                SendEvent(ToastEvent.ResetEvent);
			});

			// The handler is assigned rather than added, so it replaces any earlier OnCancel: it
			// closes the panel and sends RestartEvent.
			_rewardPresenter.OnCancel=new EventHandler((object sender,EventArgs args)=>{
				_rewardPresenter.Close();
				this.SendEvent(ToastEvent.RestartEvent);
			});

			// The exit button reappears in ShowPeople, and the restart button reappears in
			// ShowRestart.
			_exitButton.gameObject.SetActive(false);
			_restartButton.gameObject.SetActive(false);

			// The machine is enabled last, so every handler is in place before any state can run.
			FSMController.enabled = true;
        }

        public void SendEvent(string eventName)
        {
            FSMController.SendEvent(eventName);
        }

        /// <summary>
        /// Raises GameStarted, shows the exit button, hides the stage effect, prepares the models,
        /// starts the first background sound and advances the machine with ShowTipEvent.
        /// </summary>
        public void ShowPeople(){
            if(GameStarted!=null){
                GameStarted(this,EventArgs.Empty);
            }
            _exitButton.gameObject.SetActive(true);
            _stageFX.SetActive(false);
            _modelPresenter.Init();
            _backSoundPresenter.PlayBackSound0();
            this.SendEvent(ToastEvent.ShowTipEvent);
        }

        public void ShowTip()
        {
            _modelPresenter.ShowTip();
        }
            

        public void WalkTowards()
        {
            _modelPresenter.WalkTowwards();
        }

        public void Talk(){
            _modelPresenter.Talk();
        }

        /// <summary>
        /// 数量
        /// </summary>
        public void CheckCount(){
            _modelPresenter.CheckCount();
        }

        public void MassesDance()
        {
            _backSoundPresenter.PlayBackSound1();
            _modelPresenter.MassesDance();
        }

        public void ShowLeadTip(){
            _modelPresenter.LeadTip();
        }

        public void LeadTowards(){
            _modelPresenter.LeadTowards();
        }

        public void LeadDance(){
            _modelPresenter.LeadDance();
        }

        public void LeadTalk(){
            _modelPresenter.LeadTalk();
        }

        public void FemaleTalk(){
            _modelPresenter.PlayFemale();
        }

        public void ShowCup(){
            _modelPresenter.ShowCup();
        }

        public void CupTween(){
            _modelPresenter.CupTween();
        }

        public void MassesTalk(){
            _modelPresenter.MassesTalk();
        }

        /// <summary>
        /// Turns on the stage effect and starts the timer that ends the run after _waitEndTime,
        /// which is 5 seconds by default.
        /// </summary>
        public void LeadWelcome(){
            _modelPresenter.LeadWelcome();
            _stageFX.SetActive(true);
            StartCoroutine(IELateEnd());
        }

        private IEnumerator IELateEnd(){
            yield return new WaitForSeconds(_waitEndTime);
            SendEvent(ToastEvent.GameEndedEvent);
        }
        /// <summary>
        /// 结束游戏
        /// </summary>
        public void EndGame()
        {
			// The reported result is fixed at a score of 1000 and a time of 100, and the reward
			// panel shows the same 1000.
			if(GameEnded!=null){
				GameEnded(this,new GameResultEventArgs(){
					Score = 1000,
				    Time = 100f
				});
			}	


			_rewardPresenter.Open();
			_rewardPresenter.SetAward(1000);
        }

		public void ShowRestart()
		{
			_restartButton.gameObject.SetActive(true);
      
		}

		/// <summary>
		/// Hides the restart button, resets the models, hides the stage effect and restarts the
		/// first background sound, undoing what the run changed.
		/// </summary>
		public void ResetGame(){
			_restartButton.gameObject.SetActive(false);
			_modelPresenter.ResetModels();
            _stageFX.gameObject.SetActive(false);
            _backSoundPresenter.PlayBackSound0();
		}

        #endregion // Methods
    }
}
