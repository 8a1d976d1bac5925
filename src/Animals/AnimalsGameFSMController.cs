/*
 * Runs an AR matching game in rounds. RandomModels deals each model button a distinct random
 * animal. Clicking a button shows that animal's model, and the player drags the model onto its
 * hidden copy under _animalRoot. HandleDragStart stores the shared drag state (_modelTemp,
 * _targetTemp, _startPos, _deltaPosition) that HandleDrag and HandleDragEnd use. A drop within
 * _distanceFactor screen pixels snaps the model into place and reveals the copy; any other drop
 * sends the model back. When every button has been placed, FinishGame runs six seconds later.
 */
using NodeCanvas.StateMachines;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RENNOTIA.Town.Games;
using HedgehogTeam.EasyTouch;
using System;
using System.Collections.Generic;
using DG.Tweening;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Utils;

namespace RENNOTIA.Town.Animals
{
    public class AnimalsGameFSMController : MonoBehaviour,IGameController
    {
        #region Properties
        public GameObject RootGameObject
        {
            get
            {
                return gameObject;
            }
        }

        /// <summary>
        /// Event names passed to FSMController.SendEvent by StartGame, RestartGame, FinishGame and
        /// OnExitButtonClicked.
        /// </summary>
        private const string InitEvent = "InitEvent";
        private const string LocatedEvent = "LocatedEvent";
        private const string StartEvent = "StartEvent";
        private const string FinishEnent = "FinishEvent";
        private const string StopEvent = "StopEvent";
        #endregion

        #region Events
        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameStarted;
        #endregion

        
        #region GameEvent:EXIT
        public event EventHandler GameExited;
        #endregion

        #region GameControlProperty
        /// <summary>
        /// Construct dereferences the buttons and _trackerManager, so these Inspector references
        /// must be assigned before injection.
        /// </summary>
        [Header("GameControlProperty")]
        [SerializeField] GameObject _sceneRoot;
        [SerializeField] Camera _arCamera;
        [SerializeField] Camera _UICamera;
        [SerializeField] GameObject _trackerManager;
        [SerializeField] Button _exitButton;
        [SerializeField] Button _RestartButton;
        [SerializeField] GameObject _rewardPage;
        [SerializeField] GameObject _billboardPage;
        [SerializeField] Button _rewardBGButton;
        [SerializeField] Button _billboardButton;
        [SerializeField] Button _billboardExitButton;

        public FSMOwner FSMController;
        #endregion
        
        #region Playing Property
        /// <summary>
        /// RandomModels uses one random number k to index _thumbnailList, _animalsPrefabList and
        /// _animalRoot's children. Entry k in each must be the same animal, and the prefab list and
        /// child count must be at least as large as the thumbnail list.
        /// </summary>
        [Header("PlayingProperty")]
        [SerializeField] List<Sprite> _thumbnailList;
        [SerializeField] List<GameObject> _animalsPrefabList;
        [SerializeField] List<Button> _modelButtons;
        [SerializeField] Transform _UIModelRoot;
        [SerializeField] Transform _animalRoot;
        [SerializeField] GameObject _platfornRoot;
        [SerializeField] GameObject _lifashu;
        /// <summary>
        /// Threshold in screen pixels: a drop counts as right when the model ends closer than this
        /// to its target on screen.
        /// </summary>
        [SerializeField] float _distanceFactor = 60f;
        [SerializeField] EasyTouch _easyTouch;
        [SerializeField] Vector3 _animalScale = new Vector3(10,10,10);

        /// <summary>
        /// _startPos is the dragged model's local position when grabbed, and _deltaPosition is the
        /// world offset from the finger to the model.
        /// </summary>
        private Vector3 _startPos;
        private Vector3 _platformStartRot;
        private Vector3 _deltaPosition;
        private GameObject _modelTemp;
        private GameObject _targetTemp;
        private GameObject _animal;
        /// <summary>
        /// _currentButtonindex stays -1 until a button is clicked; ShowTarget uses it to empty the
        /// button whose model was placed. _dragRightCount counts correct drops in the round.
        /// </summary>
        private int _currentButtonindex = -1;
        private int _dragRightCount = 0;
        #endregion

        #region PagingProperty
        private int _currentPage = 0;
        #endregion

        #region VoiceProperty
        [Header("VoiceProperty")]
        [SerializeField] AudioSource _bgmAudioSource;
        [SerializeField] AudioSource _voiceoverAudioSource;
        [SerializeField] AudioClip _failClip;
        [SerializeField] AudioClip _succeedClip;
        [SerializeField] AudioClip _showLifashuClip;
        #endregion

        #region RewardProperty
        [Header("RewardProperty")]
        [SerializeField] Image _suipianImage;
        [SerializeField] Text _suipianText;
        #endregion

        private IGameService _gameService;

        /// <summary>
        /// Zenject calls this method on injection, so the button listeners are added once per
        /// injection. It also sets a fixed dim ambient light and the home rotation that ShowTarget
        /// tweens the platform back to.
        /// </summary>
        [Inject]
        private void Construct(IGameService gameService)
        {
            RenderSettings.ambientLight = new Color(0.25f, 0.25f, 0.25f, 1);

            _platformStartRot = new Vector3(0, 90, 0);

            _trackerManager.SetActive(true);

            _gameService = gameService;

            _exitButton.onClick.AddListener(OnExitButtonClicked);
            _RestartButton.onClick.AddListener(OnRestartButtonClicked);
            _rewardBGButton.onClick.AddListener(OnBGButtonClicked);
            _billboardButton.onClick.AddListener(OnBillboardButtonClick);
            _billboardExitButton.onClick.AddListener(OnBillboardExitButtonClick);
        }

        public void SetCamera()
        {
            // The UI camera copies the AR camera's field of view, so both project with the same
            // perspective.
            _UICamera.fieldOfView = _arCamera.fieldOfView;
        }

        public void InitGame()
        {
            _rewardPage.SetActive(false);
            _billboardPage.SetActive(false);
            _RestartButton.gameObject.SetActive(false);

            _bgmAudioSource.Play();

            SetCamera();
        }

        /// <summary>
        /// Sends the same StartEvent as StartGame and also closes the reward page that FinishGame
        /// opened.
        /// </summary>
        public void RestartGame()
        {
            FSMController.SendEvent(StartEvent);
            _rewardPage.SetActive(false);
        }


        public void StartGame()
        {
            FSMController.SendEvent(StartEvent);
        }

        public void StopGame()
        {
        }

        /// <summary>
        /// Closing the reward page shows the restart button; OnRestartButtonClicked hides it again.
        /// </summary>
        private void OnBGButtonClicked()
        {
            _rewardPage.SetActive(false);
            _RestartButton.gameObject.SetActive(true);
        }

        void OnRestartButtonClicked()
        {
            RestartGame();
            _RestartButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// The billboard and reward pages swap places in these two handlers, so only one of them is
        /// shown at a time.
        /// </summary>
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


        /// <summary>
        /// The game FSM and music stop before GameExited is raised; the null check avoids invoking
        /// an event that has no subscribers.
        /// </summary>
        private void OnExitButtonClicked()
        {
            FSMController.SendEvent(StopEvent);

            _bgmAudioSource.Stop();
            if (GameExited != null)
            {
                GameExited(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Every call passes the same _gameResultEventArgs object; nothing in this class sets its
        /// fields.
        /// </summary>
        public void RaiseFinishedEvent()
        {
            if (GameEnded != null)
            {
                GameEnded(this, _gameResultEventArgs);
            }
        }
        private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();


        /// <summary>
        /// EasyTouch's events are static, so removing the handlers in OnDisable keeps gestures from
        /// reaching this controller while it is disabled or after it is destroyed.
        /// </summary>
        private void OnEnable()
        {
            EasyTouch.On_DragStart += HandleDragStart;
            EasyTouch.On_Drag += HandleDrag;
            EasyTouch.On_DragEnd += HandleDragEnd;
            EasyTouch.On_Swipe += HandleSwipe;
        }

        private void OnDisable()
        {
            EasyTouch.On_DragStart -= HandleDragStart;
            EasyTouch.On_Drag -= HandleDrag;
            EasyTouch.On_DragEnd -= HandleDragEnd;
            EasyTouch.On_Swipe -= HandleSwipe;
        }

        /// <summary>
        /// Resets a round before RandomModels deals new animals. Each button gets Index -1 and a
        /// RestartEvent, is dimmed to 10% alpha, and loses any model left from the last round.
        /// </summary>
        public void PrepareNewGame()
        {
            _currentButtonindex = -1;
            _dragRightCount = 0;
            _lifashu.SetActive(false);
            _easyTouch.alwaysSendSwipe = true;
            for (int j = 0; j < _modelButtons.Count; j++)
            {
                var controller = _modelButtons[j].GetComponent<AnimalsButtonFSMController>();

                // Index -1 differs from every real slot, so OnModelButtonClick sends unselect to
                // buttons not yet clicked.
                controller.Index = -1;
                controller.OnRestartEvent();

                _modelButtons[j].GetComponent<Image>().color = new Color(1, 1, 1, 0.1f);

                if (controller.Model != null)
                {
                    Destroy(controller.Model);
                    Resources.UnloadUnusedAssets();
                    controller.Model = null;
                }
            }
        }

        /// <summary>
        /// Called from AnimalsFinishAction, and by name through Invoke six seconds after the final
        /// correct drop.
        /// </summary>
        public void FinishGame()
        {
            FSMController.SendEvent(FinishEnent);
            _rewardPage.SetActive(true);
            SetReward();
        }

        private  void SetReward()       
        {
            var awardData = _gameService.GetAward(_gameService.CurrentGameId);
            // When GetAward returns null, the reward image and text keep whatever they showed
            // before.
            if (awardData != null)
            {
                SGUtils.SetImage(this, _suipianImage, SGUtils.GetFileURL(awardData.ThumbnailPath));
                _suipianText.text = awardData.AwardName;
            }
        }

        /// <summary>
        /// Deals a distinct random animal index to each button by rejection sampling: a repeated
        /// draw decrements i, so the same button draws again. Example with three buttons and draws
        /// 2, 2, 4, 0: button 0 gets 2, the second 2 is rejected, button 1 gets 4 and button 2 gets
        /// 0. The loop ends only when every button has a distinct index, so _thumbnailList must
        /// have at least as many entries as _modelButtons.
        /// </summary>
        public void RandomModels()
        {
            List<int> _RandomNumber = new List<int>();

            for (var i = 0; i < _modelButtons.Count; i++)
            {
                // The click closure captures this per-iteration copy; capturing i itself would
                // give every listener the loop variable's final value.
                var ButtonIndex = i;
                var randomTemp = UnityEngine.Random.Range(0, _thumbnailList.Count);

                if (!_RandomNumber.Contains(randomTemp))
                {
                    _RandomNumber.Add(randomTemp);
                    var _controller = _modelButtons[i].GetComponent<AnimalsButtonFSMController>();

                    // The scene copy stays hidden until ShowTarget reveals it after a correct
                    // drop.
                    _animalRoot.GetChild(randomTemp).gameObject.SetActive(false);

                    GameObject Model = Instantiate(_animalsPrefabList[randomTemp]);
                    // SetParent with false keeps the prefab's local values. The model is then
                    // moved onto its button in world space, given scale 2 and a -90° Y rotation,
                    // and left inactive until ShowModel activates it.
                    Model.transform.SetParent(_UIModelRoot, false);
                    Model.transform.position = _modelButtons[i].transform.position;
                    Model.transform.localScale = new Vector3(2, 2, 2);
                    Model.transform.localEulerAngles = new Vector3(0, -90, 0);
                    Model.SetActive(false);

                    _modelButtons[i].GetComponent<Image>().sprite = _thumbnailList[randomTemp];
                    _modelButtons[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);

                    // The last round's listener holds its old model, so it goes before this one is added.
                    _modelButtons[i].onClick.RemoveAllListeners();
                    _modelButtons[i].onClick.AddListener(() => OnModelButtonClick(ButtonIndex,Model, _controller));

                }
                else
                {
                    i--;
                }
            }
        }

        /// <summary>
        /// Stores the model on the clicked button's controller and selects it, then unselects every
        /// controller whose Index differs. Example: clicking button 2 unselects the buttons still
        /// at -1 and any button clicked earlier, but not button 2 itself.
        /// </summary>
        public void OnModelButtonClick(int index, GameObject model, AnimalsButtonFSMController animalsButtonFSMController)
        {
            _currentButtonindex = index;
            animalsButtonFSMController.Index = index;
            animalsButtonFSMController.Model = model;
            animalsButtonFSMController.OnSelectedEvent();
            for (var i = 0; i < _modelButtons.Count; i++)
            {
                var controller = _modelButtons[i].GetComponent<AnimalsButtonFSMController>();

                if (controller.Index != animalsButtonFSMController.Index)
                {
                    controller.OnUnselectEnent();
                }
            }
        }

        /// <summary>
        /// Only objects tagged Animal start a drag. The target is the _animalRoot child whose name
        /// plus "(Clone)" equals the picked object's name, the suffix Instantiate adds to copies.
        /// The camera-space z keeps ScreenToWorldPoint at the model's own depth. The stored offset
        /// keeps the grabbed point under the finger instead of snapping the model's pivot to it.
        /// </summary>
        public void HandleDragStart(Gesture gesture)
        {
            if (gesture.pickedObject != null)
            {
                if (gesture.pickedObject.tag == "Animal")
                {
                    _modelTemp = gesture.pickedObject; ;
                    for (int i = 0; i < _animalRoot.childCount; i++)
                    {
                        if(_animalRoot.GetChild(i).name + "(Clone)" == _modelTemp.name)
                        {
                            _targetTemp = _animalRoot.GetChild(i).gameObject;
                            break;
                        }
                            
                    }

                    _startPos = _modelTemp.transform.localPosition;

                    if (_modelTemp != null)
                    {
                        Vector3 screenPoint = new Vector3(gesture.position.x, gesture.position.y, _arCamera.transform.InverseTransformPoint(gesture.pickedObject.transform.position).z);
                        Vector3 worldPos = _arCamera.ScreenToWorldPoint(screenPoint);
                        _deltaPosition = worldPos - _modelTemp.transform.position;
                    }
                    // Turned off for the length of an animal drag; HandleDragEnd sets it back.
                    _easyTouch.alwaysSendSwipe = false;
                }
            }
        }

        /// <summary>
        /// Each drag update recomputes the finger's world point at the model's depth and subtracts
        /// the grab offset, so the model follows the finger without jumping.
        /// </summary>
        public void HandleDrag(Gesture gesture)
        {
            if (gesture.pickedObject != null)
            {
                if (gesture.pickedObject.tag == "Animal")
                {
                    if (_modelTemp != null)
                    {
                        Vector3 screenPoint = new Vector3(gesture.position.x, gesture.position.y, _arCamera.transform.InverseTransformPoint(gesture.pickedObject.transform.position).z);
                        Vector3 worldPos = _arCamera.ScreenToWorldPoint(screenPoint);
                        _modelTemp.transform.position = worldPos - _deltaPosition;

                    }
                }
            }
        }

        /// <summary>
        /// A drop is judged only when a drag started on an animal; swipe sending is restored either
        /// way.
        /// </summary>
        public void HandleDragEnd(Gesture gesture)
        {
            if (_modelTemp != null)
            {

                Debug.Log(Distance(_targetTemp));
                if (Judgement(_modelTemp))
                {
                    OnRight();
                }
                else
                {
                    OnWrong();
                }
            }
            _easyTouch.alwaysSendSwipe = true;
        }

        /// <summary>
        /// Returns the 2D distance in screen pixels between _modelTemp and the target, ignoring
        /// depth. Example: screen points (100, 200) and (130, 240) give sqrt(30² + 40²) = 50, which
        /// is under a _distanceFactor of 60, so the drop counts as right.
        /// </summary>
        float Distance(GameObject target)
        {
            float _distance;
            Vector3 screenPointTemp1 = _arCamera.WorldToScreenPoint(_modelTemp.transform.position);
            Vector3 screenPointTemp2 = _arCamera.WorldToScreenPoint(target.transform.position);

            float screenPointTemp1X = screenPointTemp1.x;
            float screenPointTemp1Y = screenPointTemp1.y;

            float screenPointTemp2X = screenPointTemp2.x;
            float screenPointTemp2Y = screenPointTemp2.y;

            _distance = Mathf.Sqrt((screenPointTemp1X - screenPointTemp2X) * (screenPointTemp1X - screenPointTemp2X) + (screenPointTemp1Y - screenPointTemp2Y) * (screenPointTemp1Y - screenPointTemp2Y));
            return _distance;
        }

        bool Judgement(GameObject model)
        {
            // A drop counts as wrong whenever no target was matched.
            if (_targetTemp != null)
            {
                if (Distance(_targetTemp) < _distanceFactor)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Tweens the model to the target's position, rotation and _animalScale over 0.5 s, then
        /// calls ShowTarget after the same 0.5 s, so the swap happens as the tween ends.
        /// </summary>
        void OnRight()
        {
            _voiceoverAudioSource.clip = _succeedClip;
            _voiceoverAudioSource.Play();
            Debug.Log("Rightplay");

            _modelTemp.transform.DOMove(_targetTemp.transform.position, 0.5f);
            _modelTemp.transform.DORotateQuaternion(_targetTemp.transform.rotation, 0.5f);
            _modelTemp.transform.DOScale(_animalScale, 0.5f);
            
            Invoke("ShowTarget", 0.5f);
        }

        void OnWrong()
        {
            // The fail clip starts only when nothing is playing, so it never cuts off a success or
            // finale clip.
            if(!_voiceoverAudioSource.isPlaying)
            {
                _voiceoverAudioSource.clip = _failClip;
                _voiceoverAudioSource.Play();
            }
            Debug.Log("Wrongplay");
            _modelTemp.transform.DOLocalMove(_startPos, 0.7f);
        }

        /// <summary>
        /// Clearing _modelTemp makes a later drag end without a new pick do nothing.
        /// </summary>
        void ShowTarget()
        {
            _targetTemp.SetActive(true);
            _modelButtons[_currentButtonindex].GetComponent<AnimalsButtonFSMController>().OnEmptyEvent();
            _modelTemp = null;

            Resources.UnloadUnusedAssets();
            _dragRightCount++;
            // The finale starts on the drop that brings the count up to the button count; with
            // four buttons, the fourth correct drop triggers it.
            if (_dragRightCount == _modelButtons.Count)
            {
                _voiceoverAudioSource.clip = _showLifashuClip;
                _voiceoverAudioSource.Play();
                _platfornRoot.transform.DOLocalRotate(_platformStartRot,1);
                _lifashu.SetActive(true);
                Invoke("FinishGame", 6f);
            }
        }


        public void HandleSwipe(Gesture gesture)
        {
            // Turns the platform by deltaPosition.x degrees about the world's down axis; vertical
            // swipe movement is ignored.
            _platfornRoot.transform.Rotate(Vector3.down * gesture.deltaPosition.x,Space.World);
        }

    }
}
