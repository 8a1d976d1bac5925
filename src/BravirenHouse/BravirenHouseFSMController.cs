/*
 * Links a NodeCanvas state machine to the game host. StartGame and RestartGame both send
 * "StartEvent", StopGame turns off the gyro camera and sends "StopEvent", and a finish action in
 * the graph calls RaiseFinishedEvent to notify GameEnded listeners. While the component is
 * enabled, it listens for EasyTouch taps. A tap on the object named "drum" moves the drum to a
 * target, switches the director to the cure timeline, stops the idle animation and changes the
 * background music. ClipsManager, in the same file, wraps AudioClips as SingleClips and looks them
 * up by name.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Games;
using HedgehogTeam.EasyTouch;
using RENNOTIA.Town.VoidAR;
using UnityEngine.Timeline;
using NodeCanvas.StateMachines;

namespace RENNOTIA.Town.BravirenHouse
{
    /// <summary>
    /// Connects the art resources with the AR project.
    /// </summary>
	public class BravirenHouseFSMController : MonoBehaviour, IGameController
    {
        /// <summary>
        /// Root Game Object here
        /// </summary>
        public GameObject RootGameObject
        {
            get { return gameObject;}
        }

        #region GameEvents
        [Header("GameControlProperty")]
        public GyroGameraRot GyroCamera;
        public VoidARCamera VoidArCamera;
        public Transform SceneRoot;
        public FSMOwner FSMController;

        /// <summary>
        /// One args object is created and handed to every GameEnded raise.
        /// </summary>
        private GameResultEventArgs _gameResultEventArgs = new GameResultEventArgs();
        public event EventHandler<GameResultEventArgs> GameEnded;
        public event EventHandler GameStarted;
        public event EventHandler GameExited;

        /// <summary>
        /// These names are sent through FSMOwner.SendEvent, so they have to match the event names
        /// the state machine's transitions check for.
        /// </summary>
        private const string StartEvent = "StartEvent";
        private const string StopEvent = "StopEvent";
        #endregion

        #region Variables
        [Header("GamePlayingProperty")]
        public PlayableDirector PlayableDirector;
        public GameObject Drum;
        public Transform DrunTargetTransform;
        public TimelineAsset StartTimelineAsset;
        public TimelineAsset CureTimelineAsset;
        public GameObject BravirenModel;
        public Animator BingRenAni;
        public AudioClip BgmClipSad;
        public AudioClip BgmClipCure;
        public AudioSource BgmAudioSource;
        public GameObject ShowEffect;
        public Collider DrumCollider;
        public Vector3 DrumStartPos;
        #endregion


        #region Test
        [Header("Test")]
        public Button testStart;
        public Button testRestart;
        #endregion
        /// <summary>
        /// Prepares the game.
        /// </summary>
        public void PrepareGame()
        {
        }

        #region Unity Timline
        /// <summary>
        /// Starts the game.
        /// </summary>
        public void RestartGame()
        {
            // Restart sends the same event as start, so restarting depends on the state machine
            // accepting StartEvent from whichever state it is in.
            FSMController.SendEvent(StartEvent);
        }

        public void StartGame()
        {
            FSMController.SendEvent(StartEvent);
        }

        public void StopGame()
        {
            // The gyro is turned off here, before the state machine is told to stop.
            GyroCamera.SetGyroEnable(false);
            FSMController.SendEvent(StopEvent);
        }

        #endregion

        public void RaisePreparedEvent()
        {
        }

        public void RaiseFinishedEvent()
        {
            // Checks for null because GameEnded has no handler until a listener subscribes.
            if (GameEnded != null)
            {
				GameEnded(this, _gameResultEventArgs);
            }
        }

		private void Start()
        {
            if (testStart != null)
            {
				// The test buttons are optional. Only the restart button is hidden at startup.
				testStart.onClick.AddListener(StartGame);
            }

            if(testRestart != null)
            {
				testRestart.onClick.AddListener(RestartGame);
                testRestart.gameObject.SetActive(false);
            }
        }
        #region EasyTouch
        public void OnEnable()
        {
            
			// Subscribing in OnEnable and unsubscribing in OnDisable means taps are handled only
			// while the component is enabled, and the static EasyTouch event does not keep calling
			// a disabled component.
			EasyTouch.On_SimpleTap += HandleSimpleTap;
          
        }
        public void OnDisable()
        {
			EasyTouch.On_SimpleTap -= HandleSimpleTap;
        }

		void HandleSimpleTap(Gesture gesture)
        {
			// Only an exact GameObject name of "drum" counts, and every other tap is ignored.
			if (gesture.pickedObject != null && gesture.pickedObject.name == "drum")
			{
			    Drum.transform.DOMove(DrunTargetTransform.position, 0.5f);
				// The delay matches the 0.5-second move, so the drum is deactivated once it
				// reaches the target, and its collider can then no longer be tapped.
				Invoke("DeactiveDrum", 0.5f);   //使用延时，避免敲鼓声音刺耳
				PlayableDirector.playableAsset = CureTimelineAsset;
				// With no wrap mode, the cure timeline plays once and stops instead of looping or
				// holding its last frame.
				PlayableDirector.extrapolationMode = DirectorWrapMode.None;
				PlayableDirector.Play();		
                // "isStop" has to exist as a bool parameter on the Animator.
                BingRenAni.SetBool("isStop",true);
				BgmAudioSource.clip = BgmClipCure;
				BgmAudioSource.Play();
			}
        }
        #endregion

        private void DeactiveDrum()
        {
			Drum.SetActive(false);
        }

    }

    /// <summary>
    /// clipName and singleClips are parallel arrays, so index i in one belongs to index i in the
    /// other.
    /// </summary>
    public class ClipsManager {
        private string[] clipName;  // 存放所有clip的名称
        private SingleClips[] singleClips;

        public ClipsManager(AudioClip[] tempClips)
        {
            Initial(tempClips);
        }

        // 初始化，将AudioClip转换成SingleClips
        public void Initial(AudioClip[] _tempClips)
        {
            // Each call replaces both arrays entirely, which discards any earlier clips.
            clipName = new string[_tempClips.Length];
            singleClips = new SingleClips[_tempClips.Length];
            for (int i = 0; i < _tempClips.Length; i++)
            {
                AudioClip tmpClip = _tempClips[i];
                SingleClips singleClip = new SingleClips(tmpClip);
                clipName[i] = _tempClips[i].name;
                singleClips[i] = singleClip;
            }
        }

        //返回SingleClips
        public SingleClips GetClips(string audioName)
        {
            //遍历获取clip
            int id = -1;
            // Linear search where the first matching name wins, so a duplicate name shadows later
            // clips. A null audioName throws when Equals is called on it.
            for (int i = 0; i < clipName.Length; i++)
            {
                if (audioName.Equals(clipName[i]))
                {
                    id = i;  //获取到之后跳出循环
                    break;
                }
            }
            if (id != -1)
            {
                return singleClips[id];
            }
            else
            {
                // An unknown name returns null instead of throwing, so callers must check the
                // result.
                return null;
            }
        }
    }
}
