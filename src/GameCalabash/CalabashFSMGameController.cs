/*
 * Runs a timed boat-on-water game: a joystick steers the boat, obstacle waves appear on a 7×7 grid
 * of water cells, and eating items scores points and fills an energy bar. Init wires the buttons
 * and joystick, LocatedGame plays a countdown and then sends StartEvent to the FSM owner, and
 * PrepareNewGame resets the clock, score and boat for each round. UpdateGameState is the per-frame
 * step: it launches a new LoadObstacle wave whenever the TimeBoard clock raises the difficulty,
 * resolves any hit flagged by BoatControl, and ticks the animal-match and invincibility timers.
 * _gridList is the shared state: its cells are built once, and their ObstacleItems are created on
 * first use and afterwards only shown and hidden. FinishGame stops running waves through isFinish,
 * hides every obstacle, raises GameEnded with the score and opens the reward view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Utils;
using LostPolygon.DynamicWaterSystem;
using NodeCanvas.StateMachines;
using RENNOTIA.Town.VoidAR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.GameCalabash
{
    public class CalabashFSMGameController : MonoBehaviour, IGameController
    {
        private const string ComicEvent = "ComicEvent";
        /// <summary>
        /// The only FSM event this class sends; it goes out after the opening countdown and again
        /// from RestartGame.
        /// </summary>
        private const string StartEvent = "StartEvent";
        private const string FinishEvent = "FinishEvent";
        private const string EndEvent = "EndEvent";
        [SerializeField] private GameObject _sceneRoot;
        [SerializeField] private GameObject _gameViewUI;
        /// <summary>
        /// Its Camera component projects obstacle and boat positions to screen space for the
        /// floating score labels.
        /// </summary>
        public VoidARCamera VoidARCamera;
        /// <summary>
        /// Its BoxCollider width sets the grid spacing in CutGrid, and OnBoatMove draws splashes on
        /// it when it is assigned.
        /// </summary>
        [SerializeField] private DynamicWater _water;
        [SerializeField] private GameObject _trackerManager;
        [SerializeField] private GameObject _obstacleRootPrefab;
        /// <summary>
        /// Parent of every spawned obstacle; grid positions are local to it.
        /// </summary>
        [SerializeField] private Transform _obstacleLayer;
        /// <summary>
        /// Reports collisions through IsHit and HitObstacleIndex, which HitObstacle reads as an
        /// index into _gridList; its rotation is zeroed on each new round and after a spin.
        /// </summary>
        [SerializeField] private BoatControl _boatControl;
        [SerializeField] private GameObject _addScorePrefab;
        [SerializeField] private GameObject _boatAddScorePrefab;
        /// <summary>
        /// Child 0 of the boat is the invincibility indicator, switched by InvincibleBoat,
        /// InvincibleTime and FinishGame.
        /// </summary>
        [SerializeField] private GameObject _boat;
        [SerializeField] private ETCJoystick _etcJoystick;
        /// <summary>
        /// Its axis-aligned world bounds are the area in which the boat may move.
        /// </summary>
        [SerializeField] private Collider _edgeCollider;
        [SerializeField] private Text _residueTimeText;
        [SerializeField] private Text _scoreText;
        [SerializeField] private GameObject _scoreCanvas;

        public CalabashAudioPlay calabashAudioPlay;

        public FSMOwner FSMController;
        /// <summary>
        /// True while the animal-match phase runs: set when energy fills in MatchAnimalGrid and
        /// cleared by CompleteMatchAnimal. While it is set, waves place animals from
        /// calabashGridControl.animalGrids instead of random items.
        /// </summary>
        [HeaderAttribute("property")]
        public bool isAnimalGrid;
        public CalabashGridControl calabashGridControl;
        public Slider energySlider;
        
        [HeaderAttribute("Reward")]
        public GameObject rewardView;
        public Button rewardBgBtn;
        public Text scoreText;
        public Button rankingBtn;
        public Image suipianImg;
        public Text suipianText;

        [HeaderAttribute("RankUI")] 
        public GameObject rankView;
        public Button rankExitBtn;

        [HeaderAttribute("ProgressControl")]
        [SerializeField] private Button _exitBtn;
        [SerializeField] private GameObject _countDownObj;
        public Button _restart;
        /// <summary>
        /// One water cell: Pos is its position local to _obstacleLayer, and ObstacleItem stays null
        /// until the cell first receives an obstacle, after which the same item is only shown or
        /// hidden.
        /// </summary>
        private class Grid
        {
            public Vector3 Pos;
            public ObstacleItem ObstacleItem;
        }
        private IGameService _gameSever;
        /// <summary>
        /// Applied as -_splashForce * Time.deltaTime in OnBoatMove, so the splash strength on each
        /// frame follows the frame time.
        /// </summary>
        [SerializeField] private float _splashForce = 5f;
        [SerializeField] private float _splashRadius = 0.25f;
        /// <summary>
        /// Length of a round in seconds; TimeBoard also treats _second == _GameDuration as the
        /// round's first second.
        /// </summary>
        [SerializeField] private int _GameDuration = 120;
        [HeaderAttribute("Calculate")] 
        public float currentEnergy;
        public float maxEnergy = 3;
        /// <summary>
        /// Step of the three-animal sequence to be eaten next, from 0 to 2; reaching 3 completes
        /// the sequence.
        /// </summary>
        public int gridIndex;
        public float matchAnimalTime = 10;
        /// <summary>
        /// Set by the first correct animal. Before it, wrong animals are ignored; after it, a wrong
        /// animal ends the phase.
        /// </summary>
        private bool isAnimalBegin;
        private float matchTimer;
        public bool isInvincible;
        public float invinacibleTime = 5;
        private float invinacibleTimer;
        /// <summary>
        /// Cycled 0, 1, 2 by GetAnimalMatchIndex to pick the animalGrids entry the next spawned
        /// animal takes; it carries over between waves and rounds.
        /// </summary>
        private int animalMatchIndex;
        private int _animalMatchCount;
        
        /// <summary>
        /// Checked by LoadObstacle before each spawn, so a wave still running when FinishGame sets
        /// it stops without placing more.
        /// </summary>
        private bool isFinish;
        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameStarted;
        public event EventHandler GameExited;

        /// <summary>
        /// A single instance reused for every GameEnded raise, with only Score rewritten.
        /// </summary>
        private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();
        public GameObject RootGameObject
        {
            get { return gameObject; }
        }
        /// <summary>
        /// 49 cells from CutGrid, in the order index = (i + 3) * 7 + (j + 3) for x step i and z
        /// step j; HitObstacleIndex and ObstacleItem.Index point into it.
        /// </summary>
        private List<Grid> _gridList = new List<Grid>();
        /// <summary>
        /// World position of the boat before this frame's move, used as the start of the splash
        /// segment.
        /// </summary>
        private Vector3 _prevPoint;
        private Vector3 _startPos;
        /// <summary>
        /// Last local position recorded while the boat was inside _edgeCollider; the boat snaps
        /// back to it once it leaves.
        /// </summary>
        private Vector3 _boatPos;
        private bool _isLoadObstacle;
        private int _obstacleCount;
        /// <summary>
        /// Difficulty of the last wave started; UpdateObstacle launches a wave whenever _difficulty
        /// moves past it.
        /// </summary>
        private int _currentDifficulty;
        private int _unloadIndex;
        /// <summary>
        /// Whole seconds left in the round; _time collects frame time until a full second has
        /// passed.
        /// </summary>
        private int _second;
        private float _time;
        private int _difficulty;
        private int _score;
        private bool _isComicPlaying;
        /// <summary>
        /// Zenject calls this with the game service, which SetReward later queries for the award;
        /// the tracker manager is switched on at the same time.
        /// </summary>
        [Inject]
        private void Construct(IGameService gameService)
        {
            _gameSever = gameService;
            _trackerManager.SetActive(true);
        }

        public void ExitGame()
        {
            if (GameExited != null)
            {
                GameExited(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Records the boat's start position, which PrepareNewGame restores every round, and hides
        /// the game UI, the exit and restart buttons and the scene root until play begins.
        /// </summary>
        public void Init()
        {
            RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
            _etcJoystick.onMove.AddListener(OnBoatMove);
            _startPos = _boat.transform.localPosition;
            ShowGameUI(false);
            _exitBtn.gameObject.SetActive(false);
            _sceneRoot.SetActive(false);
            _exitBtn.onClick.AddListener(ExitGame);
            _restart.gameObject.SetActive(false);
            _restart.onClick.AddListener(RestartGame);

            rewardBgBtn.onClick.AddListener(RewardBgBtnClick);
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

        private void ShowGameUI(bool visible)
        {
            _gameViewUI.SetActive(visible);
        }

        public void LocatedGame()
        {
            calabashAudioPlay.PlayBgm("apuhu_BGM");
            StartCoroutine(IBeginGame());
        }

        /// <summary>
        /// Shows 3s, 2s and 1s for one second each and holds 1s for one more second before sending
        /// StartEvent, so play begins about four seconds after LocatedGame.
        /// </summary>
        IEnumerator IBeginGame()
        {
            _countDownObj.SetActive(true);
            for (var i = 1; i <= 3; i++)
            {
                _countDownObj.GetComponentInChildren<Text>().text = (4 - i) + "s";
                yield return new WaitForSeconds(1f);
            }
            yield return new WaitForSeconds(1f);
            FSMController.SendEvent(StartEvent);
            ShowGameUI(true);
            _exitBtn.gameObject.SetActive(true);
            
            _countDownObj.SetActive(false);
        }

        public void PrepareGame()
        {
        }

        /// <summary>
        /// Only starts FSMController's behaviour; StartEvent is sent separately by IBeginGame and
        /// RestartGame.
        /// </summary>
        public void StartGame()
        {
            FSMController.StartBehaviour();
        }

        private void CutGrid()
        {
            Vector3 waterScale = _water.transform.gameObject.GetComponent<BoxCollider>().size;
            // Half the water width divided by √2 is half the side of the square inscribed in a
            // circle of that radius; doubled and split into 7 parts, it gives the cell spacing.
            // For a width of 14: 7 / 1.414 × 2 / 7 ≈ 1.414, so cells sit at x and z from −4.24 to
            // 4.24.
            float scale = waterScale.x / 2 / Mathf.Sqrt(2) * 2 / 7;
            for (int i = -3; i <= 3; i++)
            {
                float x = scale * i;
                for (int j = -3; j <= 3; j++)
                {
                    float z = scale * j;
                    Vector3 point = new Vector3(x, 0, z);
                    Grid grid = new Grid();
                    grid.Pos = point;
                    _gridList.Add(grid);
                }
            }
        }

        public void PrepareNewGame()
        {
            ShowGameUI(true);
            _exitBtn.gameObject.SetActive(true);
            // CutGrid appends to the list, so it runs only on the first round and later rounds
            // reuse the cells and their items.
            if (_gridList.Count == 0)
            {
                CutGrid();
            }

            // Both difficulty values return to 0, so no wave starts until TimeBoard raises
            // _difficulty to 1 on the first frame of the round.
            _currentDifficulty = 0;
            _second = _GameDuration;
            _score = 0;
            _difficulty = 0;
            _time = 0f;
            _scoreText.text = string.Format("{0}分", _score);
            _residueTimeText.text = string.Format("{0}秒", _second);
            _boat.transform.localPosition = _startPos;
            _boat.transform.localEulerAngles = Vector3.zero;
            _boatControl.gameObject.transform.localEulerAngles = Vector3.zero;
            _prevPoint = _boat.transform.position;
            isFinish = false;
            // The BGM is restarted, and the victory track stopped, only when no background track
            // is playing.
            if (!calabashAudioPlay.BgmIsPlaying())
            {
                calabashAudioPlay.PlayBgm("apuhu_BGM");
                calabashAudioPlay.StopOfName("apuhu_victoryBGM");
            }
        }

        public void StopGame()
        {
        }

        public void RestartGame()
        {
            _restart.gameObject.SetActive(false);
            FSMController.SendEvent(StartEvent);
        }

        /// <summary>
        /// Starts at most one wave per call and resets _obstacleCount, so the new wave's spawn
        /// budget and special slots count from 1 again.
        /// </summary>
        private void UpdateObstacle()
        {
            if (_difficulty > _currentDifficulty)
            {
                _currentDifficulty = _difficulty;
                _obstacleCount = 0;
                StartCoroutine(LoadObstacle(1));
            }
        }

        /// <summary>
        /// A new item always starts as Panther, and it stores its own cell index; LoadObstacle may
        /// overwrite the state afterwards.
        /// </summary>
        private void InstantiateObstacle(int index)
        {
            GameObject obstacle = Instantiate(_obstacleRootPrefab);
            _gridList[index].ObstacleItem = obstacle.GetComponent<ObstacleItem>();
            obstacle.transform.SetParent(_obstacleLayer, false);
            obstacle.transform.localPosition = _gridList[index].Pos;
            _gridList[index].ObstacleItem.Index = index;
            _gridList[index].ObstacleItem.CurrentState = ObstacleItem.State.Panther;
        }

        /// <summary>
        /// Mode 1 is the timed obstacle wave and mode 2 the three-animal wave; other values do
        /// nothing. Each loop turn draws a random cell, so a wave makes at most 49 draws and can
        /// end early when draws keep landing on visible items.
        /// </summary>
        IEnumerator LoadObstacle(int isMacthAnimal)
        {
            if (isMacthAnimal == 1)
            {
                for (int i = 0; i < _gridList.Count; i++)
                {
                    int index = UnityEngine.Random.Range(0, _gridList.Count);
                    _obstacleCount++;
                    // Slots count from 1 and continue while below 5 + difficulty, so difficulty 1
                    // gives 5 spawns, difficulty 2 gives 6, and so on.
                    if (_obstacleCount < 5 + _currentDifficulty)
                    {
                        if (isFinish)
                            yield break;
                        if (_gridList[index].ObstacleItem != null)
                        {
                            if (!_gridList[index].ObstacleItem.gameObject.activeSelf)
                                _gridList[index].ObstacleItem.gameObject.SetActive(true);
                            else
                            {
                                // An item that is already visible keeps its place; the decrement
                                // undoes this draw so that it does not use up a slot.
                                _obstacleCount--;
                                continue;
                            }
                        }
                        else
                        {
                            InstantiateObstacle(index);
                        }

                        if (_gridList[index].ObstacleItem != null)
                        {
                            // Slot numbers give fixed roles: 6 and 11 are BigReward, 7 to 10 are
                            // Bomb, and the rest take an animal or a random state. Slot 6 needs
                            // difficulty 2, slot 7 needs difficulty 3 and slot 11 needs difficulty
                            // 7.
                            if (_obstacleCount >= 7 && _obstacleCount <= 10)
                            {
                                // A freshly instantiated item is still Panther here, so it stays
                                // Panther; only a reused item in another state becomes a Bomb.
                                if (_gridList[index].ObstacleItem.CurrentState !=
                                    ObstacleItem.State.Panther)
                                {
                                    _gridList[index].ObstacleItem.CurrentState = ObstacleItem.State.Bomb;
                                    _gridList[index].ObstacleItem.IsSwitch = true;
                                }
                            }
                            else if (_obstacleCount == 6 || _obstacleCount == 11)
                            {
                                if (_gridList[index].ObstacleItem.CurrentState !=
                                    ObstacleItem.State.BigReward)
                                {
                                    _gridList[index].ObstacleItem.CurrentState = ObstacleItem.State.BigReward;
                                    _gridList[index].ObstacleItem.IsSwitch = true;
                                }
                            }
                            else if (isAnimalGrid)
                            {
                                // During the animal phase, ordinary slots also spawn sequence
                                // animals.
                                GetAnimalMatchIndex();
                                _gridList[index].ObstacleItem.CurrentState =
                                    (ObstacleItem.State) calabashGridControl.animalGrids[animalMatchIndex];
                                _gridList[index].ObstacleItem.IsSwitch = true;
                            }
                            else
                            {
                                // Range with int bounds excludes the upper bound, so this picks a
                                // state value from 2 to 6; IsSwitch is set only when the state
                                // actually changes.
                                int indexType = UnityEngine.Random.Range(2, 7);
                                if (_gridList[index].ObstacleItem.CurrentState != ((ObstacleItem.State)indexType))
                                {
                                    _gridList[index].ObstacleItem.CurrentState = (ObstacleItem.State)indexType;
                                    _gridList[index].ObstacleItem.IsSwitch = true;
                                }
                            }
                        }

                        // Half a second passes between spawns, so a 10-slot wave takes about five
                        // seconds.
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else if (isMacthAnimal == 2)
            {
                for (int i = 0; i < _gridList.Count; i++)
                {
                    int index = UnityEngine.Random.Range(0, _gridList.Count);
                    _animalMatchCount++;
                    // At most three animals are placed, one for each step of the sequence.
                    if (_animalMatchCount <= 3)
                    {
                        // As in the obstacle wave, a wave still running at FinishGame stops.
                        if (isFinish)
                            yield break;
                        if (_gridList[index].ObstacleItem != null)
                        {
                            if (!_gridList[index].ObstacleItem.gameObject.activeSelf)
                                _gridList[index].ObstacleItem.gameObject.SetActive(true);
                            else
                            {
                                _animalMatchCount--;
                                continue;
                            }
                        }
                        else
                        {
                            InstantiateObstacle(index);

                        }
                        if (_gridList[index].ObstacleItem != null)
                        {
                            // GetAnimalMatchIndex advances before the index is read, so starting
                            // from 0 the three spawns take entries 1, 2 and 0, and all three
                            // sequence animals appear.
                            GetAnimalMatchIndex();
                            _gridList[index].ObstacleItem.CurrentState =
                                (ObstacleItem.State) calabashGridControl.animalGrids[animalMatchIndex];
                            _gridList[index].ObstacleItem.IsSwitch = true;
                        }
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the index after 2, keeping it inside the three animalGrids entries.
        /// </summary>
        private void GetAnimalMatchIndex()
        {
            animalMatchIndex++;
            if (animalMatchIndex > 2)
            {
                animalMatchIndex = 0;
            }
        }

        /// <summary>
        /// UpdateObstacle runs before TimeBoard, so a difficulty raised on this frame starts its
        /// wave on the next call. IsHit is cleared after handling, so each flagged hit is resolved
        /// only once.
        /// </summary>
        public void UpdateGameState()
        {
            UpdateObstacle();
            if (_boatControl.IsHit)
            {
                HitObstacle();
                ScoreBoard();
                _boatControl.IsHit = false;
            }

            TimeBoard();
            MatchAnimalTime();
            InvincibleTime();
        }

        /// <summary>
        /// Writes the number of visible obstacles into the score text in place of the score.
        /// </summary>
        public void TestGame()
        {
            int count = 0;
            for (int i = 0; i < _gridList.Count; i++)
            {
                if (_gridList[i].ObstacleItem != null && _gridList[i].ObstacleItem.gameObject.activeSelf)
                {
                    count++;
                }
            }

            _scoreText.text = count + string.Empty;
        }

        private void HitObstacle()
        {
            _unloadIndex = _boatControl.HitObstacleIndex;
            if (_gridList[_unloadIndex].ObstacleItem != null)
            {
                var obstacleItem = _gridList[_unloadIndex].ObstacleItem;
                if (obstacleItem.CurrentState != ObstacleItem.State.Panther)
                {
                    // The label object is created once per item and then reused; its anchored
                    // position is the obstacle's screen point at y = 0 and is set only when the
                    // label is created.
                    if (obstacleItem.AddScore == null)
                    {
                        obstacleItem.AddScore = Instantiate(_addScorePrefab);
                        obstacleItem.AddScore.transform.SetParent(_scoreCanvas.transform);
                        var screenPos = VoidARCamera.GetComponent<Camera>().WorldToScreenPoint(new Vector3(
                            obstacleItem.transform.position.x, 0,
                            obstacleItem.transform.position.z));
                        obstacleItem.AddScore.GetComponent<RectTransform>().anchoredPosition = screenPos;
                    }
                    else
                    {
                        obstacleItem.AddScore.SetActive(true);
                    }
                }

                if (obstacleItem.CurrentState == ObstacleItem.State.Panther)
                {
                    // A Panther hit spins and locks the boat unless it is invincible, and it gives
                    // no score or label.
                    if (!isInvincible)
                    {
                        StartCoroutine(FrozenBoat(obstacleItem));
                        calabashAudioPlay.Play("apuhu_xuanwo");
                    }
                }
                else if (obstacleItem.CurrentState == ObstacleItem.State.BigReward)
                {
                    // Gives +50 and invincibility. Outside the animal phase it also adds one
                    // energy through MatchAnimalGrid; during the phase it is not checked against
                    // the sequence.
                    InvincibleBoat();
                    if (!isAnimalGrid)
                    {
                        MatchAnimalGrid(obstacleItem.CurrentState);
                    }

                    _score += 50;
                    calabashAudioPlay.Play("apuhu_eat");
                }
                else if ((int) obstacleItem.CurrentState > 1)
                {
                    MatchAnimalGrid(obstacleItem.CurrentState);
                    _score += 10;
                    calabashAudioPlay.Play("apuhu_eat");
                }

                obstacleItem.SwitchAddScoreText();
                // Hiding the item frees its cell; later waves reactivate it instead of
                // instantiating a new one.
                obstacleItem.gameObject.SetActive(false);
            }
        }

        public void MatchAnimalGrid(ObstacleItem.State state)
        {
            if (isAnimalGrid)
            {
                if (isAnimalBegin)
                {
                    if (calabashGridControl.animalGrids[gridIndex] == (int) state)
                    {
                        calabashGridControl.MatchGrid(gridIndex, true);
                        gridIndex++;
                    }
                    else
                    {
                        // A wrong animal after a correct start plays an error, marks the current
                        // step as failed and ends the phase.
                        calabashAudioPlay.Play("apuhu_animalOrderWrong");
                        calabashGridControl.MatchGrid(gridIndex, false);
                        CompleteMatchAnimal();
                    }
                }
                else
                {
                    if (calabashGridControl.animalGrids[gridIndex] == (int) state)
                    {
                        isAnimalBegin = true;
                        calabashGridControl.MatchGrid(gridIndex, true);
                        gridIndex++;
                    }
                    else
                        return;
                }

                // Reached with gridIndex 3 only after the last step matched, because a wrong
                // animal has already reset gridIndex to 0 through CompleteMatchAnimal.
                if (gridIndex > 2)
                {
                    CompleteMatchAnimal();
                    StartCoroutine(CompleteMatchAddScore());
                }
            }
            else
            {
                // With maxEnergy 3 the slider reads 1/3, then 2/3; on the third item the phase
                // starts and energy drops back to 0.
                currentEnergy += 1;
                energySlider.value = currentEnergy / maxEnergy;
                if (currentEnergy >= maxEnergy)
                {
                    isAnimalGrid = true;
                    calabashGridControl.RefreshAnimalItem();
                    _animalMatchCount = 0;
                    // The counter is reset before the animal wave so that wave places three
                    // animals.
                    StartCoroutine(LoadObstacle(2));
                    currentEnergy = 0;
                }
            }
        }

        /// <summary>
        /// Ends the animal phase and clears every piece of its state, including the timer, so the
        /// next phase starts from step 0 with a full ten seconds.
        /// </summary>
        public void CompleteMatchAnimal()
        {
            calabashGridControl.CloseAnimalItem();
            currentEnergy = 0;
            energySlider.value = currentEnergy / maxEnergy;
            isAnimalGrid = false;
            isAnimalBegin = false;
            gridIndex = 0;
            matchTimer = 0;
        }

        /// <summary>
        /// StartCoroutine runs this up to the first yield at once, so the +100 is already in _score
        /// when UpdateGameState calls ScoreBoard after HitObstacle. The label fades and moves to
        /// local y 100 over one second and is then destroyed.
        /// </summary>
        IEnumerator CompleteMatchAddScore()
        {
            calabashAudioPlay.Play("apuhu_animalOrderRight");
            GameObject boatAddSorce = Instantiate(_boatAddScorePrefab);
            boatAddSorce.transform.SetParent(_scoreCanvas.transform);
            var boatPos = VoidARCamera.GetComponent<Camera>().WorldToScreenPoint(new Vector3(_boat.transform.position.x,
                0f, _boat.transform.position.z));
            boatAddSorce.GetComponent<RectTransform>().anchoredPosition = boatPos;
            _score += 100;
            boatAddSorce.GetComponentInChildren<Text>().DOFade(0, 1);
            boatAddSorce.GetComponentInChildren<Text>().color = Color.green;
            boatAddSorce.GetComponentInChildren<Text>().transform.DOLocalMoveY(100, 1);
            boatAddSorce.GetComponentInChildren<Text>().text = "+100";
            yield return new WaitForSeconds(1);
            Destroy(boatAddSorce);
        }

        /// <summary>
        /// During the phase, the energy slider shows the time left instead of energy: after 4 of 10
        /// seconds it reads 0.6, and past 10 seconds the phase ends without reward.
        /// </summary>
        public void MatchAnimalTime()
        {
            if (isAnimalGrid)
            {
                matchTimer += Time.deltaTime;
                if (matchTimer <= matchAnimalTime)
                {
                    energySlider.value = 1 - matchTimer / matchAnimalTime;
                }
                else
                {
                    CompleteMatchAnimal();
                }
            }
        }

        /// <summary>
        /// The timer is reset even when the boat is already invincible, so a second BigReward
        /// extends the effect to a full invinacibleTime again.
        /// </summary>
        public void InvincibleBoat()
        {
            invinacibleTimer = 0f;
            if (!isInvincible)
            {
                isInvincible = true;
                _boat.transform.GetChild(0).gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Once the timer passes invinacibleTime (5 seconds by default), the indicator is hidden
        /// and hits by Panther items freeze the boat again.
        /// </summary>
        public void InvincibleTime()
        {
            if (isInvincible)
            {
                invinacibleTimer += Time.deltaTime;
                if (invinacibleTimer > invinacibleTime)
                {
                    isInvincible = false;
                    _boat.transform.GetChild(0).gameObject.SetActive(false);
                    invinacibleTimer = 0f;
                }
            }
        }

        private IEnumerator FrozenBoat(ObstacleItem unloadObstacleItem)
        {
            _etcJoystick.axisX.enable = false;
            _etcJoystick.axisY.enable = false;
            // Adds 720° (two full turns) to the current local rotation over 2 seconds, matching
            // the 2-second joystick lock.
            _boat.transform.DOLocalRotate(new Vector3(0, 720f, 0), 2, RotateMode.LocalAxisAdd);
            yield return new WaitForSeconds(2f);
            _etcJoystick.axisX.enable = true;
            _etcJoystick.axisY.enable = true;
            _boatControl.gameObject.transform.localEulerAngles = Vector3.zero;
        }

        /// <summary>
        /// The partial second beyond 1 is dropped when _time resets, so the clock runs slightly
        /// slower than real time.
        /// </summary>
        private void TimeBoard()
        {
            _time += Time.deltaTime;
            // Holds _difficulty at 1 for the whole first second, which triggers the round's first
            // wave.
            if (_second == _GameDuration)
            {
                _difficulty = 1;
            }

            if (_time >= 1f)
            {
                if (_second > 0)
                {
                    // The check uses _second before the decrement, so with 120 seconds the ticks
                    // at 119, 112, …, 7 each raise the difficulty, 17 times in all.
                    Updifficulty();
                    _second--;
                }

                _residueTimeText.text = _second + "秒";
                _time = 0f;
            }
        }

        public bool CheckGameEnd()
        {
            return _second <= 0;
        }

        /// <summary>
        /// Besides stopping waves, this resets invincibility and the animal phase so that the next
        /// round starts without them; GameEnded is raised only when there is a subscriber.
        /// </summary>
        public void FinishGame()
        {
            isFinish = true;
            isInvincible = false;
            _boat.transform.GetChild(0).gameObject.SetActive(false);
            invinacibleTimer = 0f;
            CompleteMatchAnimal();
            calabashGridControl.CloseGrid();
            DeactiveObstacle();
            if (GameEnded != null)
            {
                _gameResultEventArgs.Score = _score;
                GameEnded(this, _gameResultEventArgs);
            }

            
            calabashAudioPlay.StopBgm();
            calabashAudioPlay.Play("apuhu_victoryBGM");
            
            rewardView.SetActive(true);
            SetReward();
        }

        /// <summary>
        /// When the service returns no award, the thumbnail and name from the previous round stay
        /// as they were.
        /// </summary>
        public void SetReward()
        {
            scoreText.text = _score + string.Empty;
            var awardData = _gameSever.GetAward(_gameSever.CurrentGameId);
            if (awardData != null)
            {
                SGUtils.SetImage(this, suipianImg,
                    SGUtils.GetFileURL(awardData.ThumbnailPath));
                suipianText.text = awardData.AwardName;
            }
        }

        /// <summary>
        /// Closing the reward view leaves only the restart button, which sends StartEvent again
        /// through RestartGame.
        /// </summary>
        public void RewardBgBtnClick()
        {
            rewardView.SetActive(false);
            ShowGameUI(false);
            _restart.gameObject.SetActive(true);
        }
        private void DeactiveObstacle()
        {
            
            for (int i = 0; i < _gridList.Count; i++)
            {
                if (_gridList[i].ObstacleItem != null)
                {
                    // SetFinish is called on each created item before it is hidden.
                    _gridList[i].ObstacleItem.SetFinish();

                    _gridList[i].ObstacleItem.gameObject.SetActive(false);
                }
            }
        }

        private void Updifficulty()
        {
            if (_second % 7 == 0)
            {
                _difficulty++;
            }
        }

        private void ScoreBoard()
        {
            _scoreText.text = _score + "分";
        }

        /// <summary>
        /// Uses the joystick axis values, not the callback argument, to steer the boat.
        /// </summary>
        public void OnBoatMove(Vector2 pos)
        {
            // Moves only while the boat's world position is inside the edge bounds; outside them
            // it is put back at the last inside position, so it cannot drift out.
            if (_edgeCollider.bounds.Contains(_boat.transform.position))
            {
                _boatPos = _boat.transform.localPosition;
                _prevPoint = _boat.transform.position;
                float hor = _etcJoystick.axisX.axisValue;
                float ver = _etcJoystick.axisY.axisValue;
                Vector3 dir = new Vector3(hor, 0, ver);
                if (ver != 0 || hor != 0)
                {
                    // Faces and moves opposite to the stick direction; at full deflection (axis
                    // magnitude 1) the boat moves 0.5 local units per second.
                    _boat.transform.localRotation = Quaternion.LookRotation(-dir);
                    _boat.transform.localPosition -= dir * Time.deltaTime * 0.5f;
                }

                if (_water != null)
                {
                    // The splash spans this frame's movement, from the position before the move to
                    // the new one.
                    _water.CreateSplash(_prevPoint, _boat.transform.position, _splashRadius,
                        -_splashForce * Time.deltaTime);
                }
            }
            else
            {
                _boat.transform.localPosition = _boatPos;
            }
        }
    }
}
