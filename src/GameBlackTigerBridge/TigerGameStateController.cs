/*
 * Runs the tiger show as a sequence of TigerGameState values. ExecuteState records the state and
 * starts its action, and most later steps are driven by callbacks in TigerModelController that
 * call back into ExecuteState. Three yells lead to TigerRound, the round path's end to TigerRun,
 * and the run path's end to TigerDisappear. InitStateController should run once, before
 * ResetStateController, which is called before each show. EarthShow waits _endDelaySeconds and
 * then raises OnTigerGameEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RENNOTIA.Town.VoidAR;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
    public class TigerGameStateController : MonoBehaviour
    {
        /// <summary>
        ///     老虎
        /// </summary>
        [SerializeField]
        private TigerModelController _tigerModelController;

        /// <summary>
        /// 星球效果组
        /// </summary>
        [SerializeField]
        private PlanetModelController _planetModelController;

        /// <summary>
        /// 触发门
        /// </summary>
        [SerializeField]
        private GateModelController _gateModelController;

        /// <summary>
        /// 无标识跟踪
        /// </summary>
        [SerializeField]
        private VoidARMarkerlessTracking _tigerMarkerlessTracking;

        /// <summary>
        /// 摄像机
        /// </summary>
        [SerializeField]
        private Transform _cameraTransform;

        /// <summary>
        /// 音乐控制
        /// </summary>
        [SerializeField]
        private TigerSoundController _tigerSoundController;
        /// <summary>
        /// 游戏结束事件
        /// </summary>
        public EventHandler OnTigerGameEnd;

        /// <summary>
        /// 当前状态
        /// </summary>
        public TigerGameState CurrentState;

        /// <summary>
        /// Seconds between entering EarthShow and raising OnTigerGameEnd.
        /// </summary>
        private float _endDelaySeconds = 3f;
        #region Method
        /// <summary>
        /// 初始化状态控制器
        /// </summary>
        public void InitStateController()
        {
            // InitTigerModel captures the tiger's starting position and scale; if a reset ran
            // first, the tiger would be moved to the origin at zero scale.
            _tigerModelController.InitTigerModel();
            _planetModelController.InitPlanet();
            _gateModelController.InitGate();
        }

        /// <summary>
        /// 重置状态控制器
        /// </summary>
        public void ResetStateController()
        {
            // Setting None first means the model callbacks, which act only in ShowTiger or
            // TigerDisappear, ignore events fired during the reset.
            ExecuteState(TigerGameState.None);
            _tigerModelController.ResetTigerModel();
            _planetModelController.ResetPlanet();

            //Tiger First Jump End
            _tigerModelController.OnTigerModelFirstJumpEnd = (sender, args) => {
                _gateModelController.HideGate();
            };
            //Tiger Disappear
            _tigerModelController.OnTigerModelDisappear = (sender, args) =>
            {
                // The earth appears where the tiger finished shrinking.
                _planetModelController.ShowEarth(args.EndPosition);
            };
            _tigerModelController.OnTigerModelJump2Disappear = (sender, args) =>
            {
                // The end sound starts when the tiger begins its final jump.
                _tigerSoundController.PlayTigerEnd();
            };
        }

        /// <summary>
        /// 执行下一个状态
        /// </summary>
        /// <param name="state"></param>
        public void ExecuteState(TigerGameState state)
        {
            // Set before the action so handlers that read CurrentState during it see the new
            // state.
            CurrentState = state;
            switch (state)
            {
                case TigerGameState.GameStart:
                    // GameStart passes straight on, so CurrentState ends as ScaleGate.
                    ExecuteState(TigerGameState.ScaleGate);
                    break;
                case TigerGameState.ScaleGate:
                    _tigerSoundController.PlayTigerStart();
                    _gateModelController.ShowGate();
                    break;
                case TigerGameState.ShowTiger:
                    _tigerModelController.ShowTiger();
                    break;
                case TigerGameState.TigerRound:
                    _tigerModelController.TigerWalkAround();
                    break;
                case TigerGameState.TigerRun:
                    _tigerModelController.TigerRun();
                    break;
                case TigerGameState.TigerDisappear:
                    _tigerModelController.TigerDisappear();
                    break;
                case TigerGameState.EarthShow:
                    // The coroutine runs on this component and stops if its GameObject is
                    // deactivated before the delay ends.
                    StartCoroutine(IEDelayEnd());
                    break;
                default:
                    break;
            }
        }

        private IEnumerator IEDelayEnd()
        {
            // WaitForSeconds uses scaled time, so Time.timeScale stretches the delay.
            yield return new WaitForSeconds(_endDelaySeconds);
            if (OnTigerGameEnd!=null)
            {
                OnTigerGameEnd(this.transform, EventArgs.Empty);
            }
        }
        #endregion
    }
}
