/*
 * Runs the sun-shooting round as a NodeCanvas action on a ShootSunFSMController agent. On execute
 * it tints the skybox, plays the hero's opening animation and, 1.2 seconds later, prepares a
 * round. If the scene camera is still active, a camera flight runs first and then hands over to
 * the hero camera; otherwise the round starts at once. Pressing and releasing through
 * agent.addForce loads an arrow from the factory and fires it, and each arrow reports its hits
 * back to HandleArrowHit, which scores suns and falling stones. The round ends, and the action
 * succeeds, when the count of suns hit reaches agent.CountThreshold.
 */
using System.Collections;
using DG.Tweening;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.GameShootSun
{
    /// <summary>
    /// 开始事件
    /// </summary>
    [Category("ShootSun")]
    [Description("StartAction")]
    public class ShootSunStartAction: ActionTask<ShootSunFSMController>
    {
        /// <summary>
        /// Most recently spawned stone; each spawn overwrites it, and stones are tracked through
        /// agent.sunStones instead.
        /// </summary>
        private SunStoneCtr _sunStoneCtr;
        /// <summary>
        /// Arrow loaded by LoadArrow and not yet fired; ShootArrow sets it back to null, so a
        /// release with nothing loaded fires nothing.
        /// </summary>
        private ArrowHit _arrowNew;

        /// <summary>
        /// Tag that marks a hit target as a sun; HandleArrowHit treats any other target as a stone.
        /// </summary>
        private const string SunTag = "Sun";
        
        /// <summary>
        /// Clock parts of timeSpend, recomputed every frame while the timer runs.
        /// </summary>
        private int hour;
        private int minute;
        private int second;
        private int millisecond;
        /// <summary>
        /// Seconds since the round's timer started, accumulated from Time.deltaTime; only the
        /// direct start path of PrepareNewGame resets it.
        /// </summary>
        private float timeSpend;

        public Text text_timeSpend;
        
        GameObject guideFinger;
        /// <summary>
        /// Set in TurnScene; they let the first sun hit remove the opening guide finger and make
        /// the first stone drop a single stone with its own finger.
        /// </summary>
        private bool isSunFirst;
        private bool isStoneFirst;

        /// <summary>
        /// Runs before the first execution; the fresh stone list is shared through the agent with
        /// HandleArrowHit and DropOutStone, and returning null reports no init error.
        /// </summary>
        protected override string OnInit()
        {
            //初始化石头列表
            agent.sunStones = new System.Collections.Generic.List<GameObject>();
            return null;
        }

        protected override void OnExecute()
        {
            // Applies the agent's fire colour and exposure to the skybox material before the
            // opening animation starts.
            agent.SkyBoxMat.SetColor("_Tint", agent.fireColor);
            agent.SkyBoxMat.SetFloat("_Exposure", agent.fireExposure);

            StartCoroutine(StartAnimation());
        }

        protected override void OnUpdate()
        {
            //计时器
            if (agent.isStartTimer)
            {
                // Example: timeSpend 3725.5 gives hour 1, minute 2, second 5 and millisecond 500;
                // agent.gameTime receives only the seconds part while running, and the full
                // elapsed seconds when the round ends.
                timeSpend += Time.deltaTime;
                hour = (int)(timeSpend) / 3600;
                minute = ((int)(timeSpend - hour * 3600)) / 60;
                second = (int)(timeSpend - hour * 3600) - minute * 60;
                millisecond = (int)((timeSpend - (int)(timeSpend)) * 1000);
                agent.gameTime = second;
            }

            // Checked every frame, so if the hero camera is switched away from the skybox it is
            // put back, with field of view 60, on the next update.
            if (agent._heroCamera.clearFlags!=CameraClearFlags.Skybox)
            {
                agent._heroCamera.clearFlags=CameraClearFlags.Skybox;
                agent._heroCamera.fieldOfView = 60;
            }
        }

        protected override void OnStop()
        {
        }

        protected override void OnPause()
        {
        }
        
        private IEnumerator StartAnimation()
        {
            // The 1.2 second wait lets the hero's shoot animation play before the round is set up.
            agent._heroAnimator.SetTrigger("shoot");
            yield return new WaitForSeconds(1.2f);
            PrepareNewGame();
        }
        
        /// <summary>
        /// Resets the hit count and binds press and release to the shooting handlers, then picks
        /// the start path by whether the scene camera is still active.
        /// </summary>
        internal void PrepareNewGame()
        {
            agent._shootedCount = 0;
            agent.addForce.Init(HandlePressDown, HandlePressUp, false);

            if (agent._sceneCamera.gameObject.activeSelf)
            {
                // Scene camera still active: the flight in TurnScene runs first and switches to
                // the hero camera when it is done.
                StartCoroutine(TurnScene());
            }
            else
            {
                agent.shootSunAudioPlay.PlayBgm("shootSun_gameBGM");
                agent.ShowGameUI(true);
                agent.ShowFinishUI(false, string.Empty);

                // Direct path: input, timer, elapsed time and score are enabled or cleared here at
                // once.
                agent.addForce.isExecute = true;
                agent.isStartTimer = true;
                timeSpend = 0;
                agent.Score = 0;
            }

            // Runs straight away on both paths, without waiting for TurnScene, and shows every sun
            // again.
            for (var i = 0; i < agent._suns.Count; i++)
            {
                agent._suns[i].ActiveSun(true, false);
            }
        }
        
        private IEnumerator TurnScene()
        {
            // Both tweens take 2 seconds, and the waits of 1.5 and 0.5 seconds add up to the same,
            // so the hero camera takes over when the flight ends.
            agent._sceneCamera.transform.DOMove(agent._heroCamera.transform.position, 2);
            agent._sceneCamera.transform.DOLocalRotate(agent._heroCamera.transform.localEulerAngles, 2);
            yield return new WaitForSeconds(1.5f);

            agent.TurnScene();

            yield return new WaitForSeconds(0.5f);

            agent.shootSunAudioPlay.PlayBgm("shootSun_gameBGM");
            
            //显示UI
            ChangeToHeroCamera();
            agent.ShowGameUI(true);

            // Only this path arms the first-hit guidance flags.
            isSunFirst = true;
            isStoneFirst = true;
            
            //手指引导Icon
            guideFinger = GameObject.Instantiate(agent.guideFinger, new Vector3(5, 7, 20), Quaternion.identity);
            Tweener tweenr = guideFinger.transform.DOScale(Vector3.one * 1.5f, 1);
            tweenr.SetLoops(-1);
            agent._exitGame.gameObject.SetActive(true);
            
            agent.isStartTimer = true;
            // Real-time start of this round, unaffected by time scale, kept on the agent.
            agent._lastGameStartTime = Time.realtimeSinceStartup;
        }
        
        /// <summary>
        /// 切换摄像机
        /// </summary>
        internal void ChangeToHeroCamera()
        {
            // The hero camera is enabled and its CameraRot initialized before the scene camera is
            // switched off; the scene camera goes back to its start pose and, now inactive, sends
            // later PrepareNewGame calls down the direct path.
            agent._heroCamera.gameObject.SetActive(true);
            agent._heroCamera.GetComponent<CameraRot>().Init();
            agent._sceneCamera.gameObject.SetActive(false);
            agent._sceneCamera.transform.position = agent._startPosition;
            agent._sceneCamera.transform.eulerAngles = agent._startRotation;
            agent._hero.SetActive(false);
        }

        /// <summary>
        /// Hit callback given to every arrow in LoadArrow: a sun scores 40, any other target is
        /// treated as a stone and scores 20, and in every case the arrow goes back to the factory
        /// at the end.
        /// </summary>
        private void HandleArrowHit(GameObject arrow, GameObject target)
        {
            if (target.CompareTag(SunTag))
            {
                agent.shootSunAudioPlay.Play("shootSun_sunBomb");
                // The Sun tag sits on a child, so the SunView is looked up through the parents.
                target.GetComponentInParent<SunView>().ActiveSun(false, true);
                agent._shootedCount++;
                agent.RefreshScore(40);

                // With a threshold of 9, hits one to eight drop stones and the ninth ends the
                // round instead.
                if (agent._shootedCount == agent.CountThreshold)
                {
                    // Remaining stones are destroyed and the list is cleared so none stay in the
                    // scene after the round.
                    for (int i = 0; i < agent.sunStones.Count; i++)
                    {
                        GameObject.Destroy(agent.sunStones[i]);
                    }
                                            
                    agent.sunStones.Clear();

                    // Full elapsed seconds are stored before the timer stops, replacing the
                    // seconds part that OnUpdate wrote.
                    agent.gameTime = timeSpend;
                    agent.isStartTimer = false;

                    agent.FinishGame();

                    // Ends this action as a success so the state machine can move on.
                    EndAction(true);
                }
                else
                {   
                    Debug.Log(agent._shootedCount);

                    // The opening finger is destroyed on the first sun hit that does not end the
                    // round.
                    if (isSunFirst)
                    {
                        GameObject.Destroy(guideFinger);
                        isSunFirst = false;
                    }

                    DropOutStone(target.transform.position);
                }
            }
            else
            {
                agent.shootSunAudioPlay.Play("shootSun_sunStoneBomb");
                // A stone target is a child of the object holding SunStoneCtr, which removes
                // itself.
                target.transform.parent.GetComponent<SunStoneCtr>().DestorySelf();
                agent.sunStones.Remove(target);
                agent.RefreshScore(20);
            }

            agent.shootSunFactory.DestoryArrow(arrow);
        }

        /// <summary>
        /// 掉落石块
        /// </summary>
        public void DropOutStone(Vector3 sunPosition)
        {
            // Random.Range with ints excludes the upper bound, so count is 1, 2 or 3; it is used
            // only after the first drop.
            int count = Random.Range(1, 4);

            if (isStoneFirst)
            {
                // First drop after TurnScene: exactly one stone, carrying a child guide finger
                // that pulses toward unit scale.
                for (int i = 0; i < 1; i++)
                {
                    _sunStoneCtr = GameObject.Instantiate(agent._sunStone, sunPosition, Quaternion.identity).GetComponent<SunStoneCtr>();
                    agent.sunStones.Add(_sunStoneCtr.gameObject);
                    // Each stone gets agent.RefreshHP as its callback and the hero camera
                    // transform.
                    _sunStoneCtr.Init(agent.RefreshHP, agent._heroCamera.transform);
                    
                    GameObject guideFinger = GameObject.Instantiate(agent.guideFinger, _sunStoneCtr.transform);
                    guideFinger.gameObject.name = "guideFinger";
                    Tweener tweenr = guideFinger.transform.DOScale(Vector3.one, 1);
                    tweenr.SetLoops(-1);
                }

                isStoneFirst = false;
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    _sunStoneCtr = GameObject.Instantiate(agent._sunStone, sunPosition, Quaternion.identity).GetComponent<SunStoneCtr>();
                    agent.sunStones.Add(_sunStoneCtr.gameObject);
                    _sunStoneCtr.Init(agent.RefreshHP, agent._heroCamera.transform);
                }
            }
        }
        
        private Vector3 GetTargetPoint()
        {
            // Each axis is a whole number from -5 to 4, since the int upper bound is excluded.
            int x=Random.Range(-5, 5);
            int y=Random.Range(-5, 5);
            int z=Random.Range(-5, 5);
            Vector3 point = new Vector3(x, y, z);
            return point;
        }
        
        /// <summary>
        /// 拖拽事件
        /// </summary>
        public void HandlePressDown()
        {
            // Press handler bound in PrepareNewGame: plays the draw animation and sound, then
            // loads a fresh arrow for the release to fire.
            agent._shootAnimator.SetTrigger("prepare");
            
            agent.shootSunAudioPlay.Play("shootSun_draw");
            LoadArrow();
        }
        
        /// <summary>
        /// 释放事件
        /// </summary>
        public void HandlePressUp(int velocity)
        {
            // A release always plays the shoot animation and sounds, but fires only if a press
            // loaded an arrow.
            agent._shootAnimator.SetTrigger("shoot");
            agent.shootSunAudioPlay.StopOfName("shootSun_draw");
            agent.shootSunAudioPlay.Play("shootSun_release");
            
            if (_arrowNew!= null)
            {
                ShootArrow(velocity);
            }
        }

        /// <summary>
        /// 射击
        /// </summary>
        private void ShootArrow(int velocity)
        {
            // Fires along the hero camera's first child, then detaches the arrow so it no longer
            // moves with the arrow layer, and clears the slot.
            _arrowNew.HandleShoot(velocity, agent._heroCamera.transform.GetChild(0));
            _arrowNew.transform.SetParent(null);
            _arrowNew = null;
        }
        
        /// <summary>
        /// 箭消失
        /// </summary>
        public void DestoryArrow(GameObject obj)
        {
            // Passed to each arrow as its removal callback; it returns the arrow to the factory.
            agent.shootSunFactory.DestoryArrow(obj);
        }
        
        /// <summary>
        /// 加载箭
        /// </summary>
        private void LoadArrow()
        {
            // maxSpeed is computed before Init because Init takes it; gravity is passed negated.
            _arrowNew = agent.shootSunFactory.GetArrowHit();
            GetMaxSpeed();
            _arrowNew.Init(HandleArrowHit, DestoryArrow, agent._heroCamera.transform, agent.maxSpeed, agent.maxFlyTime,-agent.gravity, agent.offsetShootHeight);
            // worldPositionStays false makes the fixed local offset and rotation below relative to
            // the arrow layer.
            _arrowNew.transform.SetParent(agent._arrowLayer, false);
            _arrowNew.transform.localPosition = Vector3.zero+ new Vector3(-0.842f, -0.027f, 0);
            _arrowNew.transform.localEulerAngles = Vector3.zero+new Vector3(-180, 90, 0);
            _arrowNew.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// 计算速度
        /// </summary>
        public void GetMaxSpeed()
        {
            // Example: maxFlyDistance 30 and maxFlyTime 2 give maxSpeed 15, the speed that covers
            // the full distance in the full flight time.
            agent.maxSpeed = agent.maxFlyDistance / agent.maxFlyTime;
        }
    }
}
