/*
 * Holds the scene references, tuning values and shared state of the shoot-sun game, and serves as
 * the agent of its NodeCanvas action tasks. Buttons and game logic drive the flow by sending named
 * events to FSMController, while the actions read and write this object's fields, such as
 * sunStones, addForce and SkyBoxMat. HP and score live in properties whose setters refresh the
 * slider and the score label, and an HP of zero or less sends the defeat event. GameStarted,
 * GameEnded and GameExited report to the host through IGameController.
 */
using System;
using DG.Tweening;
using NodeCanvas.StateMachines;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.GameShootSun
{
    public class ShootSunFSMController : MonoBehaviour, IGameController
    {
        /// <summary>
        /// Reused for every GameEnded raise; RaiseFinishedEvent overwrites its Time and Score
        /// before each call.
        /// </summary>
        private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();
        public FSMOwner FSMController;
        /// <summary>
        /// Event names passed to FSMController.SendEvent, which the state machine matches by
        /// string.
        /// </summary>
        private const string LocatedEvent = "LocatedEvent";
        private const string StartEvent = "StartEvent";
        private const string StopEvent = "StopEvent";
        private const string DefeatEvent = "DefeatEvent";
        private const string FinishEvent = "FinishEvent";
        private const string GuideEvent = "GuideEvent";
        /// <summary>
        /// Animator parameter names; AnimationReadyShoot is fired with SetTrigger by
        /// ShootSunInitAction.
        /// </summary>
        internal const string AnimationIsStart = "isStart";
        internal const string AnimationReadyShoot = "readyShoot";
        internal const string AnimationPrepare = "prepare";
        internal const string AnimationShoot = "shoot";
        [Header("GamePropery")]

        public GameObject _progressSlider;
        public Camera _sceneCamera;
        public Camera _heroCamera;
        public GameObject _sceneRoot;
        public GameObject _hero;
        public GameObject _frontSight;
        public Image _transitionImage;
        public List<SunView> _suns;
        public Animator _heroAnimator;
        public Animator _shootAnimator;
        public GameObject _arrowPrefab;
        public GameObject _sunStone;
        public Slider _hpBarSlider;
        public Image shootSunUI;
        public GameObject guideFinger;
        public Transform _arrowLayer;
        public UnityEngine.UI.Text _finishText;
        public GameObject _scoreText;
        public GameObject _spawn;
        public ShootSunAudioPlay shootSunAudioPlay;
        public AddForce addForce;

        internal Vector3 _startPosition;
        internal Vector3 _startRotation;
        private bool _gameStarted = false;
        internal int _shootedCount = 0;
        private float _time = 0;
        internal float _lastGameStartTime = 0;

        private HeroState _heroState = HeroState.Idle;
        private int _velocity = 0;
        private int _shotVelocity = 0;

        public enum HeroState
        {
            Idle,
            Prepare,
            Shoot
        }

        [Header("ProgressControl")]
        public Button _start;
        public Button _restart;
        public Button _exitGame;
        [Header("Reward")]
        public GameObject rewardView;
        public Button rewardBgBtn;
        public Text scoreText;
        public Button rankingBtn;
        public Image suipianImg;
        public Text suipianText;
        [Header("RankUI")]
        public GameObject rankView;
        public Button rankExitBtn;

        private IGameService _gameSever;


        [Header("ArrowProperty")]
        public float maxFlyDistance;
        public float gravity;
        public float offsetShootHeight;
        public float maxFlyTime;
        public float HP;
        private float currentHP;

        [Header("ArrowCalculate")]
        public float maxSpeed;
        public float gameTime;

        public ShootSunFactory shootSunFactory;
        private int score = 0;
        [Header("SunCount")]
        public int CountThreshold = 3;

        public bool isStartTimer = false;

        /// <summary>
        /// ShootSunDefeatAction.DefeatGame and ExitBtnListen each destroy every entry and then
        /// clear the list.
        /// </summary>
        internal List<GameObject> sunStones;
        /// <summary>
        /// The hero camera's skybox material, fetched and tinted in ShootSunInitAction.OnInit.
        /// </summary>
        internal Material SkyBoxMat;

        /// <summary>
        /// Skybox tint and exposure pairs; the fire pair is written to _Tint and _Exposure at init.
        /// </summary>
        internal Color fireColor = new Color(1, 0.2f, 0.16470589f, 1);
        internal Color fineColor = new Color(0.59607846f, 0.5882353f, 0.5882353f, 0.5019608f);

        internal float fireExposure = 0.75f;
        internal float fineExposure = 1.13f;

        public float CurrentHP
        {
            get
            {
                return this.currentHP;
            }

            // The slider is set to the ratio to HP first, so HP 100 and a value of 40 give 0.4. At
            // zero or below, the value is clamped to 0, the death clip plays, the timer flag turns
            // off and DefeatEvent is sent.
            set
            {
                this.currentHP = value;
                this._hpBarSlider.value = this.currentHP / this.HP;
                if (this.currentHP <= 0)
                {
                    shootSunAudioPlay.Play("shootSun_playerDead");
                    this.currentHP = 0;
                    this.isStartTimer = false;
                    this.FSMController.SendEvent(DefeatEvent);
                }
            }
        }

        public int Score
        {
            get
            {
                return this.score;
            }

            // Each assignment rewrites the child Text under _scoreText with a fixed prefix and the
            // new value.
            set
            {
                this.score = value;
                this._scoreText.GetComponentInChildren<Text>().text = "得分：" + this.score;
            }
        }

        /// <summary>
        /// The start and restart buttons both send StartEvent and then hide themselves; the restart
        /// button is shown again by the defeat action and by RewardBgBtnClick.
        /// </summary>
        public void StartBtnListen()
        {
            shootSunAudioPlay.Play("shootSun_click");
            this.FSMController.SendEvent(StartEvent);
            this._start.gameObject.SetActive(false);
        }

        public void RestartBtnListen()
        {
            shootSunAudioPlay.Play("shootSun_click");
            this.FSMController.SendEvent(StartEvent);
            this._restart.gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys the sun stones before raising GameExited, and the event is raised only when a
        /// handler is attached.
        /// </summary>
        public void ExitBtnListen()
        {
			for(int i =0;i<sunStones.Count;i++)
			{
				UnityEngine.Object.Destroy(sunStones[i]);
			}
			sunStones.Clear();
            shootSunAudioPlay.Play("shootSun_click");
            if (GameExited != null)
            {
                GameExited(this, EventArgs.Empty);
            }
        }

        public void PrepareGame()
        {
        }

        /// <summary>
        /// Wires every button's click handler and sets the starting visibility: start shown,
        /// restart and exit hidden, hero active. Each call adds another handler per button;
        /// ShootSunInitAction.OnInit is the caller.
        /// </summary>
        public void Init()
        {
            this._start.onClick.AddListener(StartBtnListen);
            this._restart.onClick.AddListener(RestartBtnListen);
            this._exitGame.onClick.AddListener(ExitBtnListen);
            this.rewardBgBtn.onClick.AddListener(RewardBgBtnClick);
            this.rankingBtn.onClick.AddListener(RankingBtnListen);
            this.rankExitBtn.onClick.AddListener(RankExitBtnListen);
            this._start.gameObject.SetActive(true);
            this._restart.gameObject.SetActive(false);
            this._exitGame.gameObject.SetActive(false);
            if (!_hero.activeSelf) this._hero.SetActive(true);
        }

        public void RankingBtnListen()
        {
            this.rankView.gameObject.SetActive(true);
        }

        public void RankExitBtnListen()
        {
            this.rankView.gameObject.SetActive(false);
        }

        public void RewardBgBtnClick()
        {
            this.rewardView.SetActive(false);
            this.ShowGameUI(false);
            this._restart.gameObject.SetActive(true);
        }

        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameStarted;
        public event EventHandler GameExited;

        /// <summary>
        /// Only raises GameStarted for the host; the state machine starts from the StartEvent sent
        /// by the buttons or by RestartGame.
        /// </summary>
        public void StartGame()
        {
            if (GameStarted != null)
            {
                GameStarted(this, EventArgs.Empty);
            }
        }

        public void StopGame()
        {
            shootSunAudioPlay.Play("shootSun_click");
            this.FSMController.SendEvent(StopEvent);
            shootSunAudioPlay.StopBgm();
        }

        public void RestartGame()
        {
            shootSunAudioPlay.Play("shootSun_click");
            this.FSMController.SendEvent(StartEvent);
        }

        internal void FinishGame()
        {
            this.FSMController.SendEvent(FinishEvent);
        }

        /// <summary>
        /// Message "1" selects the text the defeat action shows; any other value, including the
        /// default empty string, selects the other text.
        /// </summary>
        internal void ShowFinishUI(bool visible, string message = "")
        {
            this._finishText.transform.gameObject.SetActive(visible);
			if(message.Equals("1"))
			{
				_finishText.text = "依然谢谢你，我的勇士";
			}
			else
			{
				_finishText.text = "恭喜您成功射掉6个太阳！";
			}
        }

        /// <summary>
        /// Chained fade: the image fades to opaque over 0.5 s, OnTurnScenen fades it back out over
        /// 0.35 s, and OnCloseTurnScenen hides it, so it stays active for about 0.85 s.
        /// </summary>
        internal void TurnScene()
        {
            this._transitionImage.gameObject.SetActive(true);
            var tween = _transitionImage.DOFade(1, 0.50f);
            tween.OnComplete(OnTurnScenen);
        }

        internal void OnTurnScenen()
        {
            var tween = _transitionImage.DOFade(0, 0.35f);
            tween.OnComplete(OnCloseTurnScenen);
        }

        internal void OnCloseTurnScenen()
        {
            this._transitionImage.gameObject.SetActive(false);
        }

        internal void ShowGameUI(bool visible)
        {

            this._frontSight.SetActive(visible);
            this._progressSlider.gameObject.SetActive(visible);
            this._scoreText.SetActive(visible);
        }

        /// <summary>
        /// Hit feedback only, with no change to CurrentHP. It plays the hurt clip and shakes the
        /// hero camera for 0.5 s with strength 2 and vibrato 20. It also flashes the overlay to
        /// alpha 0.7 in 0.3 s, after which OnRefreshHP fades it to 0 in 0.6 s.
        /// </summary>
        public void RefreshHP()
        {
            Debug.Log("------audioPlayer : shootSun_playerGetHurt");
            shootSunAudioPlay.Play("shootSun_playerGetHurt");
            this._heroCamera.transform.DOShakePosition(0.5f, 2f, 20, 90, false, true);
            var tween = this.shootSunUI.DOFade(0.7f, 0.3f);
            tween.OnComplete(OnRefreshHP);
        }

        private void OnRefreshHP()
        {
            this.shootSunUI.DOFade(0, 0.6f);
        }

        public GameObject RootGameObject
        {
            get
            {
                return this.gameObject;
            }
        }

        /// <summary>
        /// Scales the bonus by elapsed time: coef is gameTime over 180 and the multiplier is 2
        /// minus coef. So gameTime 90 gives coef 0.5, and a bonus of 10 adds 15; at 180 or more,
        /// nothing is added. The product is truncated to int before being added to Score.
        /// </summary>
        public void RefreshScore(int bonus)
        {
            float coef = gameTime / 180;
            float currentScore = 0;
            if (coef < 1)
            {
                currentScore = bonus * (2 - coef);
            }
            else
            {
                currentScore = 0;
            }
            Score += (int)currentScore;
        }

        public bool IsAutoStart
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Zenject calls this injection method to supply the game service that SetReward uses.
        /// </summary>
        [Inject]
        private void Construct(IGameService gameServer)
        {
            _gameSever = gameServer;
        }

        private void OnIndicatorButtonClicked()
        {
            this.FSMController.SendEvent(LocatedEvent);
        }

        public void RaisePreparedEvent()
        {
        }

        /// <summary>
        /// Shows the final score, and when the service has an award for the current game id, loads
        /// the award's thumbnail and name into the reward panel.
        /// </summary>
        public void SetReward()
        {
            this.scoreText.text = Score + string.Empty;
            GameAwardData award = this._gameSever.GetAward(this._gameSever.CurrentGameId);
            if (award != null)
            {
                SGUtils.SetImage(this, this.suipianImg, SGUtils.GetFileURL(award.ThumbnailPath));
                this.suipianText.text = award.AwardName;
            }
        }

        /// <summary>
        /// Time and score are copied into the shared args only when GameEnded has a handler;
        /// otherwise only the log line runs.
        /// </summary>
        public void RaiseFinishedEvent()
        {
            Debug.Log("所用时间为：" + gameTime + "得分：" + Score);
            if (GameEnded != null)
            {
                _gameResultEventArgs.Time = gameTime;
                _gameResultEventArgs.Score = Score;
                Debug.Log("所用时间为：" + gameTime + "得分：" + Score);
                GameEnded(this, _gameResultEventArgs);
            }
        }
    }
}
