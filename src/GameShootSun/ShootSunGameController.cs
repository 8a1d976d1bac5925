/*
 * Runs the sun-shooting round behind IGameController. PrepareGame enters Locate with the scene
 * camera, music and the first voice line. StartGame reactivates every sun and, the first time,
 * flies the scene camera to the hero camera before switching to Game. Pressing the input panel
 * loads an arrow and releasing it launches one; ArrowHit reports trigger contacts to
 * HandleArrowHit, which counts sun hits. In Game state, Update ends the round once the count
 * reaches CountThreshold, and FinishGame raises GameEnded with the elapsed real time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.GameShootSun
{
    public class ShootSunGameController : MonoBehaviour, RENNOTIA.Town.Games.IGameController
    {
        public enum GameState
        {
            Locate,
            Game,
            Finish
        }

        public enum HeroState
        {
            Idle,
            Prepare,
            Shoot
        }

        #region Inspector Fields
        [SerializeField]
        private Image _progressImage;

        [SerializeField]
        private Camera _sceneCamera;

        [SerializeField]
        private Camera _heroCamera;

        [SerializeField]
        private GameObject _sceneRoot;

        [SerializeField]
        private GameObject _hero;

        [SerializeField]
        private GameObject _frontSight;

        [SerializeField]
        private Image _transitionImage;

        [SerializeField]
        private List<SunView> _suns;

        [SerializeField]
        private Animator _heroAnimator;

        [SerializeField]
        private Animator _shootAnimator;

        [SerializeField]
        private GameObject _arrowPrefab;

        [SerializeField]
        private Transform _arrowLayer;

        [SerializeField]
        private Text _finishText;

        [SerializeField]
        private AudioSource _bgmAudioSource;

        [SerializeField]
        private AudioSource _voiceoverAudioSource;

        /// <summary>
        /// Used by index: 0 on Locate, 1 on press, 2 on release, 3 on a sun hit and 4 on finish, so
        /// at least five clips are needed.
        /// </summary>
        [SerializeField]
        private List<AudioClip> _voiceoverClips;
        #endregion

        private const string AnimationIsStart = "isStart";
        private const string AnimationReadyShoot = "readyShoot";
        private const string AnimationPrepare = "prepare";
        private const string AnimationShoot = "shoot";

        private const string SunTag = "Sun";

        private Vector3 _startPosition;
        private Vector3 _startRotation;

        private bool _gameStarted;
        /// <summary>
        /// Sun hits this round; reset by PrepareNewGame.
        /// </summary>
        private int _shootedCount;
        private float _time;
        private float _lastGameStartTime;

        private GameState _currentState;
        private HeroState _heroState;

        private ArrowHit _arrowNew;

        [HeaderAttribute("成功数量")]
        public int CountThreshold = 3;

        private GameObject _arrow;
        private int _velocity;
        private int _shotVelocity;

        [HeaderAttribute("ArrowProperty")]
        public float maxFlyDistance;
        public float gravity;
        public float offsetShootHeight;
        public float maxFlyTime;

        public AddForce addForce;

        [HeaderAttribute("ArrowCalculate")]
        public float maxSpeed;


        /// <summary>
        /// One instance is reused for every GameEnded call.
        /// </summary>
        private Games.GameResultEventArgs _gameResultEventArgs = new Games.GameResultEventArgs();

        #region IGameController
        public event EventHandler<Games.GameResultEventArgs> GameEnded;

        public event EventHandler GameStarted;

        public event EventHandler GameExited;
        #endregion

        #region Unity 事件函数
        private void Start()
        {
            // Saved so that ChangeToHeroCamera can put the scene camera back after the flight.
            _startPosition = _sceneCamera.transform.position;
            _startRotation = _sceneCamera.transform.eulerAngles;
        }

        private void Update()
        {
            switch (_currentState)
            {
                case GameState.Locate:
                    _time += Time.deltaTime;
                    // Subtracting instead of zeroing keeps the overshoot: at 3.02 s the trigger
                    // fires and 0.02 s carries over.
                    if (_time > 3)
                    {
                        _heroAnimator.SetTrigger(AnimationReadyShoot);
                        _time -= 3;
                    }
                    break;
                case GameState.Game:
                    // Finish state does nothing here, so FinishGame runs only once per round.
                    CheckShootResult();
                    break;
            }
        }
        #endregion

        #region IGameController
        public void PrepareGame()
        {
            EnterLocate();
        }

        private void EnterLocate()
        {
            _currentState = GameState.Locate;
            _sceneCamera.gameObject.SetActive(true);
            _heroCamera.gameObject.SetActive(false);
            _bgmAudioSource.loop = true;
            _bgmAudioSource.Play();
            _voiceoverAudioSource.loop = false;
            _voiceoverAudioSource.clip = _voiceoverClips[0];
            _voiceoverAudioSource.Play();
        }

        public void StartGame()
        {
            PrepareNewGame();
        }

        public void StopGame()
        {
            // Only the music stops; state and cameras are left as they are.
            _bgmAudioSource.Stop();
        }

        public void RestartGame()
        {
            ShowFinishUI(false);
            PrepareNewGame();
            // Set here because after a restart there is no camera flight to switch the state.
            _currentState = GameState.Game;
        }
        #endregion

        private void PrepareNewGame()
        {
            // Every sun is reactivated at the start of each round.
            for (int i = 0; i < _suns.Count; i++)
            {
                // 打开太阳
                _suns[i].ActiveSun(true,false);
            }
            _shootedCount = 0;
            _heroAnimator.SetBool(AnimationIsStart, true);

            // On the first start the scene camera is still on and gets the flight; after a restart
            // the hero camera is already active, so only the UI is shown and the time starts.
            if (_sceneCamera.gameObject.activeSelf)
            {
                StartCoroutine(TurnScene());
            }
            else
            {
                _frontSight.SetActive(true);
                _progressImage.gameObject.SetActive(true);
                _lastGameStartTime = Time.realtimeSinceStartup;
            }
        }

        private void FinishGame()
        {
            _voiceoverAudioSource.clip = _voiceoverClips[4];
            _voiceoverAudioSource.Play();
            ShowGameUI(false);
            ShowFinishUI(true);
            _currentState = GameState.Finish;

            if (GameEnded != null)
            {
                // Real time, so it ignores Time.timeScale; counted from the end of the camera
                // flight, or from the restart.
                _gameResultEventArgs.Time = Time.realtimeSinceStartup - _lastGameStartTime;
                GameEnded(this, _gameResultEventArgs);
            }
        }

        private void ShowFinishUI(bool visible)
        {
            _finishText.gameObject.SetActive(visible);
        }

        private void ShowGameUI(bool visible)
        {
            _frontSight.SetActive(visible);
            _progressImage.gameObject.SetActive(visible);
        }

        #region IGuideTutorial
        public GameObject RootGameObject
        {
            get
            {
                return this.gameObject;
            }
        }

        public bool IsAutoStart
        {
            get
            {
                return false;
            }
        }
        #endregion

        /// <summary> 虚拟摇杆面板点击事件 </summary>
        public void HandlePressDown()
        {
            // Each press loads a fresh arrow, held under the arrow layer until release.
            _shootAnimator.SetTrigger(AnimationPrepare);
            _voiceoverAudioSource.clip = _voiceoverClips[1];
            _voiceoverAudioSource.Play();
            LoadArrow();
            _heroState = HeroState.Prepare;
        }

        /// <summary> 虚拟摇杆面板抬起事件 </summary>
        public void HandlePressUp(int velocity)
        {
            _shootAnimator.SetTrigger(AnimationShoot);
            _voiceoverAudioSource.clip = _voiceoverClips[2];
            _voiceoverAudioSource.Play();
            // A release with no loaded arrow still plays the shoot animation and voice but
            // launches nothing.
            if (_arrowNew!=null)
            {
                ShootArrow(velocity);
            }
            _heroState = HeroState.Idle;

        }

        private void ShootArrow(int velocity)
        {
            _arrowNew.HandleShoot(velocity,_heroCamera.transform.GetChild(0));
            _arrowNew.transform.SetParent(null);
            // Cleared so a second release can't launch the same arrow.
            _arrowNew = null;
        }

        #region Coroutines
        private IEnumerator TurnScene()
        {
            // Both tweens take 2 s; the cover image appears at 1.5 s, and the switch happens at 2
            // s as the tweens end.
            _sceneCamera.transform.DOMove(_heroCamera.transform.position, 2);
            _sceneCamera.transform.DOLocalRotate(_heroCamera.transform.localEulerAngles, 2);
            yield return new WaitForSeconds(1.5f);
            // 打开转场图片
            _transitionImage.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            //打开射箭脚本
            addForce.Init(HandlePressDown, HandlePressUp, false);

            ChangeToHeroCamera();
            _frontSight.SetActive(true);
            _progressImage.gameObject.SetActive(true);
            _currentState = GameState.Game;
            // Round time counts from here, after the flight.
            _lastGameStartTime = Time.realtimeSinceStartup;
        }

        private void CheckShootResult()
        {
            // Uses >= so that hits past the threshold still end the round.
            if (_shootedCount>=CountThreshold)
            {
                FinishGame();
            }
        }
        #endregion

        private void HandleArrowHit(GameObject arrow,GameObject target)
        {
            // Non-sun triggers are ignored and the arrow keeps flying.
            if (target.tag==SunTag)
            {
                //太阳发出语音
                _voiceoverAudioSource.clip = _voiceoverClips[3];
                _voiceoverAudioSource.Play();
                // The SunView may sit on the hit object or on any of its parents.
                target.GetComponentInParent<SunView>().ActiveSun(false,false);
                _shootedCount++;
                Debug.Log(_shootedCount);
                // The arrow is destroyed, not pooled.
                Destroy(arrow);
            }
            
        }

        private void LoadArrow()
		{
            _arrowNew = Instantiate(_arrowPrefab).GetComponent<ArrowHit>();
			// Recomputed for each arrow: a distance of 50 over 2 s gives maxSpeed 25, so a release
			// at velocity 5 flies at Power 20.
			GetMaxSpeed();
			// Hits come back to HandleArrowHit; an arrow that hits nothing is destroyed at the end of its life.
			_arrowNew.Init(HandleArrowHit, Destroy, _heroCamera.transform, maxSpeed, maxFlyTime, -gravity, offsetShootHeight);
			// worldPositionStays is false, so the local values below are relative to the arrow
			// layer.
			_arrowNew.transform.SetParent(_arrowLayer, false);
            _arrowNew.transform.localPosition = Vector3.zero + new Vector3(0, 0, -0.85f);
			_arrowNew.transform.localEulerAngles = Vector3.zero + new Vector3(180, 0, 0);
			_arrowNew.transform.localScale = Vector3.one;
		}

		public void GetMaxSpeed()
		{
			maxSpeed = maxFlyDistance / maxFlyTime;
			Debug.Log("最大水平方向速度为："+maxSpeed);
		}

		private IEnumerator ActiveArrow(float delay)
        {
            // _arrowNew is read when the wait ends, not when the coroutine starts.
            yield return new WaitForSeconds(delay);
            _arrowNew.gameObject.SetActive(true);
        }

        private void ChangeToHeroCamera()
        {
            _heroCamera.gameObject.SetActive(true);
            _sceneCamera.gameObject.SetActive(false);
            // Reset while inactive; because the scene camera stays inactive, later starts skip the
            // flight.
            _sceneCamera.transform.position = _startPosition;
            _sceneCamera.transform.eulerAngles = _startRotation;
            // The hero model is hidden once the view comes from the hero camera.
            _hero.SetActive(false);
        }
    }

}
