/*
 * Runs the AR treasure-box round under a NodeCanvas state machine. The action tasks call Init,
 * PrepareGame, GuideFinger and UpdateGame, and EasyTouch taps reach HandleSimpleTap, which routes
 * them by the tapped object's name. Once the start timeline stops, isFind lets the box reveal two
 * items. Collecting them sets isCollectionFinish from the collection panel's answer, tapping
 * Braviren then hands over the key, and tapping the box with isKey runs IDrumLogic, which starts
 * the cure timeline. The tap handler and the coroutines share the flags, PrepareGame clears them
 * each round, and UpdateGame times out hints from SetHintMessage.
 */
using System;
using System.Collections;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using Newtonsoft.Json;
using NodeCanvas.StateMachines;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Utils;
using RENNOTIA.Town.VoidAR;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.BravirenHouse
{
    public class BravirenHouseFSMController_slam : MonoBehaviour, IGameController
    {
        internal enum HintMessage
        {
            ClickBox,
            Collection,
            CollectionFinish,
            ClickBraviren,
            OpenBox,
            Key,
        }

        #region IGameController配置
        /// <summary>
        /// One instance is created here and passed unchanged each time RaiseFinishedEvent fires;
        /// nothing in this class fills it in.
        /// </summary>
        private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();
        public GameObject RootGameObject => gameObject;

        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameStarted;

        public event EventHandler GameExited;
        /// <summary>
        /// Only raises GameStarted; the state machine is started separately, through StartEvent
        /// from StartBtnListen.
        /// </summary>
        public void StartGame()
        {
            if (GameStarted != null)
            {
                GameStarted(this, EventArgs.Empty);
            }
        }
        #endregion

        #region GameManager配置
        /// <summary>
        /// Event names given to FSMController.SendEvent; the state machine matches them by string,
        /// so they must equal the transition event names in its graph.
        /// </summary>
        const string LocatedEvent = "LocatedEvent";
        const string StartEvent = "StartEvent";
        const string StopEvent = "StopEvent";
        #endregion

        [Header("GameControlProperty")]
        public Transform SceneRoot;
        public GameObject TrackerManager;
        public FSMOwner FSMController;
        public VoidARCamera VoidARCamera;

        [Header("GamePlayingProperty")]
        public PlayableDirector PlayableDirector;
        public GameObject Drum;
        public Transform DrunTargetTransform;
        public TimelineAsset StartTimelineAsset;
        public TimelineAsset CureTimelineAsset;
        public GameObject BravirenModel;
        public Animator BingRenAni;
        public BravirenHouseAudioPlay bravirenAudioPlay;
        public GameObject ShowEffect;
        public Collider DrumCollider;
        /// <summary>
        /// Set by the locate action from the drum's world position and written back by the prepare
        /// action each round, so the drum starts from the same place after flying to its target.
        /// </summary>
        public Vector3 DrumStartPos;

        [Header("ProgressControl")]
        public Button restartBtn;

        public Button exitBtn;

        public Image _transitionImage;
        public GameObject guideFinger;
        private Vector3 guideFingerPosition;
        public GameObject hintObj;
        /// <summary>
        /// Seconds the current hint has been visible, compared with maxHintTime, which
        /// SetHintMessage sets per message (2 s or 3 s).
        /// </summary>
        private float hintTimer;
        private float maxHintTime;
        private bool isHint = false;
        private bool isCollectionFinish;

        /// <summary>
        /// isFind gates taps on the items, the box and Braviren, except opening the box with the
        /// key; the start action sets it when the start timeline ends, and ICollectionLogic clears
        /// it during its 4 s wait. isKey marks the key as collected, and isOpenCollection lets the
        /// box reveal the items only once a round.
        /// </summary>
        internal bool isFind;
        internal bool isKey;
        internal bool isOpenCollection = false;

        [Header("Raward")]
        public GameObject rewardView;

        public Button rewardBgBtn;
        public Text scoreText;
        public Button rankingBtn;
        public Image suipianImg;
        public Text suipianText;

        [Header("RankUI")]
        public GameObject rankView;

        public Button rankExitBtn;

        [Header("Daoju")]
        public GameObject xiangziObj;

        public GameObject zhitiaoObj;
        public GameObject zidianObj;
        public GameObject yaoshiObj;

        public BravirenHouseCollection collectionUICtr;
        private HintMessage _hintMessage;
        public Sprite zidianSprite;
        public Sprite zhitiaoSprite;
        public Sprite keySprite;

        internal class Collection
        {
            public GameObject zitiao;
            public GameObject zidian;
        }

        /// <summary>
        /// Zenject calls this to supply the game service that SetReward reads the award from.
        /// </summary>
        [Inject]
        void Construct(IGameService gameService)
        {
            _gameService = gameService;
        }
        private IGameService _gameService;

        #region Button
        /// <summary>
        /// One-time setup, run from the slam init action's OnInit; it adds button listeners, so
        /// running it again would add each a second time. It also hides the restart and exit
        /// buttons and the props.
        /// </summary>
        public void Init()
        {
            restartBtn.onClick.AddListener(RestartBtnListen);
            exitBtn.onClick.AddListener(ExitBtnListen);
            rewardBgBtn.onClick.AddListener(RewardBgBtnListen);
            restartBtn.gameObject.SetActive(false);
            exitBtn.gameObject.SetActive(false);
            // The finger's resting position is captured once, before any tween moves it, and
            // restored by GuideFinger before each new looping tween.
            guideFingerPosition = guideFinger.transform.localPosition;
            SetUnactive();

            rankingBtn.onClick.AddListener(RankingBtnListen);
            rankExitBtn.onClick.AddListener(RankExitBtnListen);
        }

        public void RankingBtnListen()
        {
            rankView.gameObject.SetActive(true);
        }

        public void RankExitBtnListen()
        {
            rankView.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resets the box and the round state; the prepare action calls it 0.4 s into its fade. The
        /// box gets the Close trigger with isOpen true here, the reverse of the Open trigger with
        /// isOpen false used when the key opens it.
        /// </summary>
        public void PrepareGame()
        {
            SetUnactive();
            xiangziObj.GetComponent<Animator>().SetTrigger("Close");
            xiangziObj.GetComponent<Animator>().SetBool("isOpen", true);
            isHint = false;
            isCollectionFinish = false;
            isFind = false;
            isKey = false;
            isOpenCollection = false;
            collectionUICtr.ResetCollection();
        }

        public void SetUnactive()
        {
            guideFinger.SetActive(false);
            collectionUICtr.gameObject.SetActive(false);
            zidianObj.SetActive(false);
            zhitiaoObj.SetActive(false);
            yaoshiObj.SetActive(false);
            Drum.SetActive(false);
        }

        //开始按钮响应
        public void StartBtnListen()
        {
            FSMController.SendEvent(StartEvent);
        }

        //再玩一次按钮相应
        public void RestartBtnListen()
        {
            restartBtn.gameObject.SetActive(false);
            FSMController.SendEvent(StartEvent);
        }

        //退出按钮响应
        public void ExitBtnListen()
        {
            // Music stops first, then the state machine gets StopEvent, and GameExited is raised
            // last.
            bravirenAudioPlay.StopBgm();
            FSMController.SendEvent(StopEvent);
            if (GameExited != null)
            {
                GameExited(this, EventArgs.Empty);
            }
        }

        //拾取奖品页面响应
        void RewardBgBtnListen()
        {
            rewardView.SetActive(false);
            restartBtn.gameObject.SetActive(true);
        }
        #endregion

        /// <summary>
        /// Hides the hint once it has been shown longer than maxHintTime; SetHintMessage sets that
        /// limit and restarts the count.
        /// </summary>
        public void UpdateGame()
        {
            if (isHint)
            {
                hintTimer += Time.deltaTime;
                if (hintTimer > maxHintTime)
                {
                    hintObj.SetActive(false);
                    isHint = false;
                    hintTimer = 0f;
                }
            }
        }

        public void SetReward()
        {
            // With no award for the current game, the image and text keep whatever they showed
            // before.
            GameAwardData aGameAwardData = _gameService.GetAward(_gameService.CurrentGameId);
            if (aGameAwardData != null)
            {
                SGUtils.SetImage(this, suipianImg, SGUtils.GetFileURL(aGameAwardData.ThumbnailPath));
                suipianText.text = aGameAwardData.AwardName;
            }
        }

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

        #region 点击事件
        /// <summary>
        /// Subscribes to the static EasyTouch event only while enabled; the removal in OnDisable
        /// keeps a disabled or destroyed controller from receiving taps.
        /// </summary>
        public void OnEnable()
        {
            EasyTouch.On_SimpleTap += HandleSimpleTap;
        }

        public void OnDisable()
        {
            EasyTouch.On_SimpleTap -= HandleSimpleTap;
        }

        /// <summary>
        /// Taps are routed by the picked object's name, so renaming "drum", "zhitiao", "zidian",
        /// "xiangzi" or "bravirenRoot" in the scene breaks that step.
        /// </summary>
        private void HandleSimpleTap(Gesture gesture)
        {
            if (gesture.pickedObject != null)
            {
                // Does at once what IDrumLogic would do 2.4 s after the box opens: the drum flies
                // to the target in 0.5 s, DeactiveDrum hides it on arrival, and the cure timeline
                // plays once. IDrumLogic skips its own run when it finds the cure timeline already
                // set here. This branch does not check isFind; DrumCollider is enabled by the
                // start action.
                if (gesture.pickedObject.name == "drum")
                {
                    Drum.transform.DOMove(DrunTargetTransform.position, 0.5f);
                    Invoke("DeactiveDrum", 0.5f);
                    PlayableDirector.playableAsset = CureTimelineAsset;
                    PlayableDirector.extrapolationMode = DirectorWrapMode.None;
                    PlayableDirector.Play();
                    BingRenAni.SetBool("isStop", true);
                    bravirenAudioPlay.PlayBgm("BGM");
                }
                else if (gesture.pickedObject.name == "zhitiao")
                {
                    // Items count only while isFind is set. The index passed to SetAnimationImg is
                    // 1 here, 0 for zidian and 2 for the key.
                    if (isFind)
                    {
                        bravirenAudioPlay.Play("braviren-collection");
                        StartCoroutine(ICollectionLogic(zhitiaoSprite, zhitiaoObj));
                        collectionUICtr.SetAnimationImg(1);
                    }
                }
                else if (gesture.pickedObject.name == "zidian")
                {
                    if (isFind)
                    {
                        bravirenAudioPlay.Play("braviren-collection");
                        StartCoroutine(ICollectionLogic(zidianSprite, zidianObj));
                        collectionUICtr.SetAnimationImg(0);
                    }
                }
                else if (gesture.pickedObject.name == "xiangzi")
                {
                    // The first box tap reveals both items with their effects and sets
                    // isOpenCollection. After that, taps only show a hint: ClickBox while items
                    // are missing, CollectionFinish once they are in but the key is not.
                    if (isFind)
                    {
                        if (!isOpenCollection)
                        {
                            guideFinger.SetActive(false);
                            bravirenAudioPlay.Play("braviren-notice");
                            if (!zidianObj.activeSelf)
                            {
                                zidianObj.SetActive(true);
                                SetEffect(zidianObj, true);
                            }
                            if (!zhitiaoObj.activeSelf)
                            {
                                zhitiaoObj.SetActive(true);
                                SetEffect(zhitiaoObj, true);
                            }

                            isOpenCollection = true;
                        }

                        if (isCollectionFinish && !isKey)
                        {
                            SetHintMessage(HintMessage.CollectionFinish);
                        }

                        if (!isCollectionFinish)
                        {
                            SetHintMessage(HintMessage.ClickBox);
                        }
                    }
                    // This sits outside the isFind check, so the box opens whenever the key is
                    // held. Clearing isFind and isKey afterwards makes later taps on the box, the
                    // items and Braviren do nothing for the rest of the round.
                    if (isKey)
                    {
                        xiangziObj.GetComponent<Animator>().SetTrigger("Open");
                        xiangziObj.GetComponent<Animator>().SetBool("isOpen", false);
                        StartCoroutine(IDrumLogic());
                        isFind = false;
                        isKey = false;
                    }
                }
                else if (gesture.pickedObject.name == "bravirenRoot")
                {
                    // Braviren hands over the key only after both items are in; before that, the voice
                    // line replays only when it is not already playing.
                    if (isFind&&!isKey)
                    {
                        // With both items in, the key goes through ICollectionLogic, which takes
                        // its key branch because isCollectionFinish is already true.
                        if (isCollectionFinish)
                        {
                            bravirenAudioPlay.Play("braviren-bravirenVoice02-2");
                            StartCoroutine(ICollectionLogic(keySprite, yaoshiObj));
                            collectionUICtr.SetAnimationImg(2);
                        }
                        else if (!bravirenAudioPlay.IsAudioPlay("braviren-bravirenVoice02"))
                        {
                            bravirenAudioPlay.Play("braviren-bravirenVoice02");
                        }
                    }

                    if (isKey)
                    {
                        SetHintMessage(HintMessage.OpenBox);
                    }
                }
            }
        }

        /// <summary>
        /// Called by name through Invoke, so renaming it stops the drum from being hidden after its
        /// flight.
        /// </summary>
        private void DeactiveDrum()
        {
            Drum.SetActive(false);
        }

        /// <summary>
        /// Handles one pickup. The object hides at once and isFind is cleared, so no other pickup,
        /// box reveal or key hand-over can start during the 4 s wait. Then the effect goes off and
        /// the sprite is recorded: as an item while isCollectionFinish is false, with the panel's
        /// return value becoming the new flag, or as the key once the flag is true.
        /// </summary>
        private IEnumerator ICollectionLogic(Sprite tempSprite, GameObject tempObj)
        {
            if (!collectionUICtr.gameObject.activeSelf)
            {
                collectionUICtr.gameObject.SetActive(true);
            }
            tempObj.SetActive(false);
            isFind = false;
            yield return new WaitForSeconds(4f);
            SetEffect(tempObj, false);
            if (!isCollectionFinish)
            {
                isCollectionFinish = collectionUICtr.SetCollctionImg(tempSprite);
            }
            else
            {
                collectionUICtr.SetKeyImg(tempSprite);
                isKey = true;
                SetHintMessage(HintMessage.OpenBox);
            }

            bravirenAudioPlay.Play("braviren-unlock");
            isFind = true;
            if (isCollectionFinish && !isKey)
            {
                SetHintMessage(HintMessage.CollectionFinish);
            }
        }

        /// <summary>
        /// Only the first child is treated as the effect; an object with no children is left
        /// unchanged.
        /// </summary>
        public void SetEffect(GameObject tempObj, bool visitable)
        {
            if (tempObj.transform.childCount > 0)
            {
                tempObj.transform.GetChild(0).gameObject.SetActive(visitable);
            }
        }

        /// <summary>
        /// The start action calls this when the start timeline ends; it shows the finger and turns
        /// on the box's effect.
        /// </summary>
        public void GuideFinger()
        {
            // The last round's endless loop is killed first, so loops do not stack on the finger.
            guideFinger.transform.DOKill();
            guideFinger.transform.localPosition = guideFingerPosition;
            guideFinger.SetActive(true);
            SetEffect(xiangziObj, true);
            // Loops forever; the tween is not stored, so hiding the finger leaves it running
            // until the next call.
            var move = guideFinger.transform.DOLocalMove(guideFingerPosition + guideFinger.transform.forward * 0.1f, 1.0f);
            // Each loop lasts the 1 s given above and heads for the point 0.1 units along the
            // finger's forward direction from its rest position.
            move.SetLoops(-1);
        }

        #endregion

        /// <summary>
        /// Asking for the hint that is already on screen changes nothing, so its timer is not
        /// restarted. For example, a ClickBox hint shown at 0 s and asked for again at 1 s still
        /// hides just after 2 s. A different message, or the same one after it has hidden, restarts
        /// the count.
        /// </summary>
        internal void SetHintMessage(HintMessage hintMessage)
        {
            if (hintObj.activeSelf && _hintMessage == hintMessage)
            {
                return;
            }

            isHint = true;
            hintTimer = 0;
            _hintMessage = hintMessage;
            hintObj.SetActive(true);
            Text hintText = hintObj.GetComponentInChildren<Text>();
            // Values with no case here (Collection, ClickBraviren, Key) show the hint with its old
            // text and old duration.
            switch (hintMessage)
            {
                case HintMessage.ClickBox:
                    hintText.text = "看似有宝物在里面，需要用钥匙打开它";
                    maxHintTime = 2f;
                    break;
                case HintMessage.CollectionFinish:
                    hintText.text = "纸上文字的意思是：钥匙在苏尼那里";
                    maxHintTime = 3f;
                    break;
                case HintMessage.OpenBox:
                    hintText.text = "可以去解锁木箱了";
                    maxHintTime = 2f;
                    break;
            }
        }

        /// <summary>
        /// Box opening: sound, drum appears after 1 s, then after 1.4 s more it flies to the target
        /// and the cure timeline starts, 2.4 s in all, unless a tap on the drum did so first.
        /// </summary>
        private IEnumerator IDrumLogic()
        {
            bravirenAudioPlay.Play("braviren-openBox");
            yield return new WaitForSeconds(1f);
            Drum.SetActive(true);
            SetEffect(xiangziObj, false);
            yield return new WaitForSeconds(1.4f);
            // A tap on the drum in the wait has already sent it and started the cure.
            if (PlayableDirector.playableAsset == CureTimelineAsset) yield break;
            Drum.transform.DOMove(DrunTargetTransform.position, 0.5f);
            Invoke("DeactiveDrum", 0.5f);
            Debug.Log("--------SetPlayableAsset : agent.CureTimelineAsset");
            PlayableDirector.playableAsset = CureTimelineAsset;
            PlayableDirector.extrapolationMode = DirectorWrapMode.None;
            PlayableDirector.Play();
            BingRenAni.SetBool("isStop", true);
            bravirenAudioPlay.PlayBgm("BGM");
            yield return null;
        }
    }
}
