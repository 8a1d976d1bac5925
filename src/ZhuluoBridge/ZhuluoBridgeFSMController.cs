/*
 * Runs a tap-and-hold game in which a dinosaur jumps from box to box, with a NodeCanvas FSM
 * driving the flow. EasyTouch callbacks send named events into the FSM, and the FSM's action tasks
 * call back into the public methods here. Holding charges _jumpForce, and releasing turns that
 * charge into physics forces on the rigidbody. _dinosaurItem reports landing success or failure
 * through flags that Judgement polls. Two box objects leapfrog, with each new target reusing the
 * box jumped from two steps earlier, while buttons switch between the reward and billboard pages.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Utils;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.ZhuluoBridge
{
    public class ZhuluoBridgeFSMController : MonoBehaviour, Games.IGameController
    {
        //Const event
        private const string LocatedEvent = "LocatedEvent";
        /// <summary>
        /// Events are sent to the FSM by string name, so each value must match an event name used
        /// by the state machine's transitions.
        /// </summary>
        private const string StartEvent = "StartEvent";
        private const string StopEvent = "StopEvent";
        private const string TouchStartEvent = "TouchStartEvent";
        private const string TouchUpEvent = "TouchUpEvent";
        private const string FailEvent = "FailEvent";
        private const string SucceedEvent = "SucceedEvent";
        private const string NextEvent = "NextEvent";

        #region 游戏控制
        [Header("GameControlProperty")]
        [SerializeField]
        private GameObject _sceneRoot;
        [SerializeField]
        private GameObject _trackerManager;
        [SerializeField]
        private DinosaurItem _dinosaurItem;
        [SerializeField]
        private Button _exitButton;
        [SerializeField]
        private GameObject _rewardPage;
        [SerializeField]
        private Button _restartButton;
        [SerializeField]
        private Button _rewardBGButton;
        [SerializeField]
        private Button _billboardButton; 
        [SerializeField]
        private Button _billboardExitButton;
        [SerializeField]
        private GameObject _billboardPage;

        /// <summary>
        /// Receives the string events below; its action tasks call this controller's public methods
        /// with this object as agent.
        /// </summary>
        public global::NodeCanvas.StateMachines.FSMOwner FSMController;

        /// <summary>
        /// 根节点
        /// </summary>
        public GameObject RootGameObject { get { return gameObject; } }

        public event System.EventHandler<Games.GameResultEventArgs> GameEnded;

        public event System.EventHandler GameStarted;

        public event System.EventHandler GameExited;

        [Inject]
        private void Construct(IGameService gameService)
        {
            _exitButton.onClick.AddListener(OnExitButtonClicked);
            _restartButton.onClick.AddListener(OnRestartButtonClicked);
            _rewardBGButton.onClick.AddListener(OnBGButtonClicked);
            _billboardButton.onClick.AddListener(OnBillboardButtonClick);
            _billboardExitButton.onClick.AddListener(OnBillboardExitButtonClick);
            _gameService = gameService;
        }

        public void RestartGame()
        {
            // StartEvent leads the FSM back into round setup; the reward page is hidden so play is
            // visible again.
            FSMController.SendEvent(StartEvent);
            _rewardPage.SetActive(false);
        }

        public void StartGame()
        {
        }

        public void StopGame()
        {
        }

        public void EnterLocate()
        {
            // Resets to the locating phase: grey ambient light, play scene hidden and tracker
            // object shown, touch input off, reward and billboard pages and restart button hidden,
            // then background music starts.
            RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f, 1f);
            _sceneRoot.SetActive(false);
            _trackerManager.SetActive(true);

            _touchCollider.enabled = false;
            _rewardPage.SetActive(false);
            _billboardPage.SetActive(false);
            _restartButton.gameObject.SetActive(false);
            _bgmAudioSource.Play();
        }

        public void LocateGame()
        {
            _sceneRoot.SetActive(true);
            // RandomOffset and CreatBox read the box size from this cached collider, so this
            // method must run before PrepareNewGame.
            _boxCollider = _boxPrefab.GetComponent<BoxCollider>();
            _dinosaurItem.DinosuaAnim = _dinosaurAnim;
            _dinosaurItem.ZhongjianFX = _zhongjianFX;
            //初始化恐龙
            _dinosaur.SetActive(false);
            _xuliFX.SetActive(false);
            StartCoroutine(DinosaurBorn());
        }

        /// <summary>
        /// Runs the opening sequence: _danRoot is shown and _brokenClip plays. After 1.2 s _bornFX
        /// and _FXClip start, and after another 0.5 s _danRoot is swapped for the dinosaur. After
        /// 1.2 s more (2.9 s in all) StartEvent is sent to begin play.
        /// </summary>
        private IEnumerator DinosaurBorn()
        {
            _danRoot.SetActive(true);
            _bornFX.SetActive(false);
            _voiceoverAudioSource.clip = _brokenClip;
            _voiceoverAudioSource.Play();
            yield return new WaitForSeconds(1.2f);
            _bornFX.SetActive(true);
            _voiceoverAudioSource.clip = _FXClip;
            _voiceoverAudioSource.Play();
            yield return new WaitForSeconds(0.5f);
            _danRoot.SetActive(false);
            _dinosaur.SetActive(true);
            _voiceoverAudioSource.clip = _showClip;
            _voiceoverAudioSource.Play();
            yield return new WaitForSeconds(1.2f);
            FSMController.SendEvent(StartEvent);
        }

        public void PrepareNewGame()
        {
            // Resets the item, score text, gravity and touch input for a fresh round before
            // rebuilding the boxes below.
            _dinosaurItem.PrepareNewGame();
            _dinosaurAnim.SetInteger("fixDir", 0);
            _scoreText.text = "当前得分：" + _dinosaurItem.Score;
            _isAddGravity = false;
            _touchCollider.enabled = true;
            _zhongjianFX.SetActive(false);
            #region 删除多余部分
            if (_boxRoot.childCount > 0)
            {
                // Destroy is deferred to the end of the frame, so childCount stays fixed during
                // this loop and every child is visited. DetachChildren then empties _boxRoot at
                // once, so the counts CreatBox checks start from zero.
                for (int i = 0; i < _boxRoot.childCount; i++)
                {
                    Destroy(_boxRoot.GetChild(i).gameObject);
                    Resources.UnloadUnusedAssets();
                }
            }
            _boxRoot.DetachChildren();
            #endregion

            //防掉落 以免掉到下面的分支
            _currentBox = Instantiate(_boxPrefab);
            _currentBox.transform.SetParent(_boxRoot, false);
            _currentBox.transform.localPosition = Vector3.zero;
            _dinosaur.transform.localPosition = new Vector3(0, 0.5f, 0);
            CreatBox(Vector3.zero);
            GameStarted?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Picks the step to the next box along one axis only. The int values x and z are 1 or 2,
        /// so Mathf.Pow(-1, x) gives -1 or +1 as the sign. The length is the box size on that axis
        /// plus a gap between _minSpacing and _maxSpacing; with size 1 and the defaults, a step
        /// lies between 1.25 and 2. If offsetX equals offsetZ, the X branch is taken.
        /// </summary>
        private void RandomOffset()
        {
            int x = Random.Range(1, 3);
            int z = Random.Range(1, 3);
            float offsetX = Random.Range(_boxCollider.size.x + _minSpacing, _boxCollider.size.x + _maxSpacing);
            float offsetZ = Random.Range(_boxCollider.size.z + _minSpacing, _boxCollider.size.z + _maxSpacing);

            float[] offsets = new float[] { offsetX, offsetZ };
            int index = Random.Range(0, offsets.Length);
            float offset = offsets[index];
            if (offset == offsetX)
            {
                _offsetPos = new Vector3(offsetX * Mathf.Pow(-1, x), 0, 0);
            }
            else if (offset == offsetZ)
            {
                _offsetPos = new Vector3(0, 0, offsetZ * Mathf.Pow(-1, z));
            }
        }

        /// <summary>
        /// Places the next target box relative to lastPos. With fewer than two boxes under
        /// _boxRoot, a new one is instantiated. Otherwise _lastBox, the box jumped from two steps
        /// earlier, is moved and reused, so after the first jump the same two objects alternate.
        /// </summary>
        private void CreatBox(Vector3 lastPos)
        {
            RandomOffset();
            if (_boxRoot.childCount < 2)
            {
                _newBox = Instantiate(_boxPrefab);
            }
            else
            {
                _newBox = _lastBox;
            }

            _newBox.transform.SetParent(_boxRoot, false);
            Vector3 newPos = lastPos + _offsetPos;
            _dinosaurItem.NextBox = _newBox;

            // Half the plane minus half a box is the furthest a box centre may sit from the plane
            // centre. A step that would reach it is taken the other way from lastPos instead.
            // Example: plane width 6 and box width 1 give xRange 2.5; from lastPos.x 1.5, a step
            // of +1.5 gives 3.0, so newPos.x becomes 1.5 − 1.5 = 0.
            float xRange = _planeCollider.size.x / 2 - _boxCollider.size.x / 2;
            float zRange = _planeCollider.size.z / 2 - _boxCollider.size.z / 2;

            if (newPos.x <= -xRange)
            {
                newPos.x = lastPos.x + Mathf.Abs(_offsetPos.x);
            }
            if (newPos.x >= xRange)
            {
                newPos.x = lastPos.x - Mathf.Abs(_offsetPos.x);
            }
            if (newPos.z <= -zRange)
            {
                newPos.z = lastPos.z + Mathf.Abs(_offsetPos.z);
            }
            if (newPos.z >= zRange)
            {
                newPos.z = lastPos.z - Mathf.Abs(_offsetPos.z);
            }
            _newBox.transform.localPosition = newPos;

            // Children 0 and 1 are left untouched, and child 0 is the aim point FixDir reads.
            // Exactly one child from index 2 up is shown, chosen at random, and the rest are
            // hidden. The int Random.Range excludes its upper bound, so the prefab needs at least
            // three children.
            int randomInt = Random.Range(2, _newBox.transform.childCount);
            _newBox.transform.GetChild(randomInt).gameObject.SetActive(true);
            for (int i = 2; i < _newBox.transform.childCount; i++)
            {
                if (i == randomInt)
                {
                    continue;
                }
                _newBox.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        private void OnEnable()
        {
            // Handlers are bound only while the component is enabled, so a disabled controller
            // ignores EasyTouch input.
            EasyTouch.On_TouchStart += HandleTouchStart;
            EasyTouch.On_TouchDown += HandleTouchDown;
            EasyTouch.On_TouchUp += HandleTouchUp;
        }

        private void OnDisable()
        {
            EasyTouch.On_TouchStart -= HandleTouchStart;
            EasyTouch.On_TouchDown -= HandleTouchDown;
            EasyTouch.On_TouchUp -= HandleTouchUp;
        }

        private void HandleTouchStart(Gesture gesture)
        {
            // Only touches on the touch collider start a push, and only once a current box exists,
            // because TouchStart reads that box's Animator.
            if (gesture.pickedObject == _touchCollider.gameObject && _currentBox != null)
            {
                FSMController.SendEvent(TouchStartEvent);
            }
        }

        public void TouchStart()
        {
            // Begins charging: push animations start on the dinosaur and current box, and the
            // charge resets to zero. Gravity is turned off so Update keeps the body asleep, and
            // the charge effect and pushing sound start.
            _dinosaurAnim.SetBool("isPushing", true);
            _currentBoxAnim = _currentBox.GetComponent<Animator>();
            _currentBoxAnim.SetBool("isPushing", true);
            _dinosaurAnim.SetInteger("SucceedState", 0);
            _dinosaur.transform.GetChild(0).GetComponent<Animator>().SetTrigger("pushing");
            _isAddGravity = false;
            _jumpForce = 0;

            _xuliFX.SetActive(true);
            if (_zhongjianFX.activeSelf)
            {
                _zhongjianFX.SetActive(false);
            }
            _voiceoverAudioSource.clip = _pushingClip;
            _voiceoverAudioSource.loop = false;
            _voiceoverAudioSource.Play();
        }

        private void HandleTouchDown(Gesture gesture)
        {
        }

        public void TouchDown()
        {
            // The touch-down action calls this every frame. Charge rises by _forceLimit per second
            // and is capped there, so a full charge always takes one second. With limit 5, a 0.4 s
            // hold gives 2.
            _jumpForce += _forceLimit * Time.deltaTime;
            if (_jumpForce >= _forceLimit)
            {
                _jumpForce = _forceLimit;
            }
        }

        private void HandleTouchUp(Gesture gesture)
        {
            // Unlike touch start, release has no box check; the FSM decides whether TouchUpEvent
            // is acted on.
            if (gesture.pickedObject == _touchCollider.gameObject)
            {
                FSMController.SendEvent(TouchUpEvent);
            }
        }

        public void TouchUp()
        {
            // Ends the push and launches the jump with the stored charge. The box references then
            // shift: the box jumped from becomes _lastBox, which is also given to _dinosaurItem,
            // and the target becomes _currentBox, leaving _lastBox ready for CreatBox to reuse.
            _currentBoxAnim.SetBool("isPushing", false);
            _dinosaurAnim.SetBool("isPushing", false);
            _dinosaurItem.IsOneJump = true;
            _voiceoverAudioSource.Stop();
            _voiceoverAudioSource.clip = null;
            Jump();

            _xuliFX.SetActive(false);

            if (_newBox != null)
            {
                _lastBox = _currentBox;
                _dinosaurItem.CurrentBox = _lastBox;
                _currentBox = _newBox;
            }
        }

        public void NextBox()
        {
            // Builds the next target from the box just landed on, then tells the FSM to advance.
            CreatBox(_currentBox.transform.localPosition);
            FSMController.SendEvent(NextEvent);
        }

        public void FixDir()
        {

            // Turns the dinosaur toward the new box's child 0. Within 1 degree it finishes at
            // once. Otherwise touch is disabled during the 1 s DOTween turn, and EndFixDir is
            // invoked by name after the same 1 s to re-enable it.
            _centerPos = _newBox.transform.GetChild(0);

            Vector3 dir = _centerPos.position - _dinosaur.transform.position;
            float angle = Vector3.Angle(dir, _dinosaur.transform.forward);

            if (angle < 1)
            {
                EndFixDir();
            }
            else
            {
                _touchCollider.enabled = false;
                _dinosaurAnim.SetBool("zhuanshen", true);
                _dinosaur.transform.DOLookAt(_centerPos.position, 1, AxisConstraint.None);
                Invoke("EndFixDir", 1);
            }
        }

        private void EndFixDir()
        {
            _dinosaurAnim.SetBool("zhuanshen", false);
            _voiceoverAudioSource.clip = _zhuanshenClip;
            _voiceoverAudioSource.loop = false;
            _voiceoverAudioSource.Play();
            _touchCollider.enabled = true;
        }

        private void Jump()
        {
            // Gravity is switched on and the body woken before forces are added. The up force is
            // _force × charge and the forward force half that, so 100 × 5 gives 500 up and 250
            // forward.
            _isAddGravity = true;
            _rigidbody.WakeUp();
            _dinosaurAnim.SetBool("isJumping", true);
            _rigidbody.AddForce(_dinosaur.transform.up * _force * _jumpForce);
            _rigidbody.AddForce(_dinosaur.transform.forward * _force * _jumpForce / 2);

            _dinosaur.transform.GetChild(0).GetComponent<Animator>().SetTrigger("jump");
            _dinosaur.transform.GetChild(0).localPosition = new Vector3(0, 0.125f, 0);
        }

        private void Update()
        {
            // Extra gravity along the dinosaur's up axis is added each frame while it is in the
            // air, scaled by the frame's share of a physics step so the pull per second does not
            // depend on the frame rate. When grounded the body is put to sleep so it does not drift.
            if (_isAddGravity)
            {
                _rigidbody.AddForce(_dinosaur.transform.up * -9.8f * Time.deltaTime / Time.fixedDeltaTime);
            }
            else
            {
                _rigidbody.Sleep();
            }
            // Keeps the floating score display facing the AR camera every frame.
            _addScoreCanvas.LookAt(_arCamera.transform);
        }

        public void AddScore()
        {
            // Shows totals already computed by _dinosaurItem; only the display and its animation
            // change here.
            _scoreText.text = "当前得分：" + _dinosaurItem.Score;
            _addScoreText.text = "+" + _dinosaurItem.AddScore;
            _addScoreAnim.SetTrigger("addScore");
        }

        public void Judgement()
        {
            // The touch-up action polls this every frame. Each flag on _dinosaurItem is cleared
            // after its event is sent, so one landing yields one event. On success, motion stops
            // and gravity is turned off, which lets Update put the body to sleep on the box.
            if (_dinosaurItem.IsSucceed)
            {
                FSMController.SendEvent(SucceedEvent);
                _dinosaurAnim.SetBool("isJumping", false);
                _voiceoverAudioSource.clip = _succeedClip;
                _voiceoverAudioSource.loop = false;
                _voiceoverAudioSource.Play();
                _rigidbody.velocity = new Vector3(0, 0, 0);
                _isAddGravity = false;
                _dinosaurItem.IsSucceed = false;
            }
            if (_dinosaurItem.IsFail)
            {
                FSMController.SendEvent(FailEvent);
                _dinosaurAnim.SetBool("isJumping", false);
                _voiceoverAudioSource.clip = _failClip;
                _voiceoverAudioSource.loop = false;
                _voiceoverAudioSource.Play();
                _dinosaurItem.IsFail = false;
            }
        }

        public void OnFail()
        {
            // With the collider disabled, touch handlers no longer match it, so no further jumps
            // start.
            _touchCollider.enabled = false;
        }

        private void OnExitButtonClicked()
        {
            FSMController.SendEvent(StopEvent);
            _bgmAudioSource.Stop();
            GameExited?.Invoke(this, System.EventArgs.Empty);
        }

        private void OnRestartButtonClicked()
        {
            RestartGame();
            _restartButton.gameObject.SetActive(false);
        }

        private void OnBGButtonClicked()
        {
            // Closing the reward page reveals the restart button, which calls RestartGame and
            // hides itself when pressed.
            _rewardPage.SetActive(false);
            _restartButton.gameObject.SetActive(true);
        }

        private void OnBillboardButtonClick()
        {
            _billboardPage.SetActive(true);
            _rewardPage.SetActive(false);
        }

        private void OnBillboardExitButtonClick()
        {
            _billboardPage.SetActive(false);
            _rewardPage.SetActive(true);
        }

        public void RaiseFinishedEvent()
        {
            // Passes the single args instance held in _gameResultEventArgs.
            GameEnded?.Invoke(this, _gameResultEventArgs);
        }

        public void FinishGame()
        {
            _rewardPage.SetActive(true);
            SetReward();
        }

        private void SetReward()
        {
            // Looks up the award for the current game id; if none is returned, the reward UI keeps
            // its previous content.
            GameAwardData award = _gameService.GetAward(_gameService.CurrentGameId);
            if (award != null)
            {
                SGUtils.SetImage(this, _suipianImage, SGUtils.GetFileURL(award.ThumbnailPath));
                _suipianText.text = award.AwardName;
                _hitScoreText.text = _dinosaurItem.Score.ToString();
            }
        }


        #endregion

        #region 游戏模块
        [Header("GamePlayingProperty")]
        [SerializeField]
        private Transform _boxRoot;
        [SerializeField]
        private GameObject _boxPrefab;
        [SerializeField]
        private BoxCollider _planeCollider;
        [SerializeField]
        private GameObject _dinosaur;
        [SerializeField]
        private Collider _touchCollider;
        [SerializeField]
        private Animator _dinosaurAnim;
        [SerializeField]
        private Rigidbody _rigidbody;
        [SerializeField]
        private GameObject _xuliFX;
        [SerializeField]
        private GameObject _danRoot;
        [SerializeField]
        private GameObject _bornFX;
        [SerializeField]
        private GameObject _zhongjianFX;

        /// <summary>
        /// Gap added beyond a box's own size when spacing boxes; RandomOffset draws the gap between
        /// these two bounds.
        /// </summary>
        [SerializeField]
        private float _minSpacing = 0.25f;
        [SerializeField]
        private float _maxSpacing = 1;
        [SerializeField]
        private float _forceFactor = 0.07f;
        /// <summary>
        /// Serves both as the charge cap and as the charge rate per second in TouchDown.
        /// </summary>
        [SerializeField]
        private float _forceLimit = 5;
        /// <summary>
        /// Multiplier from charge to the force applied in Jump.
        /// </summary>
        [SerializeField]
        private float _force = 100;

        /// <summary>
        /// Step chosen by RandomOffset and consumed by the next CreatBox call.
        /// </summary>
        private Vector3 _offsetPos;
        /// <summary>
        /// _newBox is the target, _currentBox the box stood on, and _lastBox the previous box,
        /// which is the next one reused.
        /// </summary>
        private GameObject _newBox;
        private GameObject _currentBox;
        private GameObject _lastBox;
        private BoxCollider _boxCollider;
        private Animator _currentBoxAnim;
        /// <summary>
        /// Charge built up during a hold; reset in TouchStart and read by Jump.
        /// </summary>
        private float _jumpForce;
        /// <summary>
        /// While true, Update adds extra gravity each frame; while false, it puts the rigidbody to
        /// sleep.
        /// </summary>
        private bool _isAddGravity;
        private Transform _centerPos;
        #endregion

        #region Score

        [Header("ScoreProperty")]
        [SerializeField]
        private Text _scoreText;
        [SerializeField]
        private Camera _arCamera;
        [SerializeField]
        private Transform _addScoreCanvas;
        [SerializeField]
        private Animator _addScoreAnim;
        [SerializeField]
        private Text _addScoreText;
        #endregion

        #region Voice

        [Header("VoiceProperty")]
        [SerializeField]
        private AudioSource _bgmAudioSource;
        [SerializeField]
        private AudioSource _voiceoverAudioSource;
        [SerializeField]
        private AudioClip _failClip;
        [SerializeField]
        private AudioClip _succeedClip;
        [SerializeField]
        private AudioClip _pushingClip;
        [SerializeField]
        private AudioClip _zhuanshenClip;
        [SerializeField]
        private AudioClip _brokenClip;
        [SerializeField]
        private AudioClip _FXClip;
        [SerializeField]
        private AudioClip _showClip;
        #endregion

        #region Reward

        [Header("RewardProperty")]
        [SerializeField]
        private Image _suipianImage;
        [SerializeField]
        private Text _suipianText;
        [SerializeField]
        private Text _hitScoreText;
        #endregion

        private Games.GameResultEventArgs _gameResultEventArgs = new Games.GameResultEventArgs();
        private IGameService _gameService;

    }
}
