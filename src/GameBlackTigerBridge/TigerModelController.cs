/*
 * Moves and animates the tiger through one show. ResetTigerModel restores its starting pose and
 * registers TigerAnimator callbacks as closures that read the state controller's CurrentState. In
 * ShowTiger the walk ends at the gate trigger with a jump, then yells until _yellCount.
 * TigerWalkAround follows the round path, TigerRun starts the run path when the Run clip begins,
 * and TigerDisappear yells, jumps and shrinks away. SetPath moves splineMove onto a PathManager
 * path and hooks only its last waypoint.
 */
using System;
using DG.Tweening;
using SWS;
using UnityEngine;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
    public class TigerModelController : MonoBehaviour
    {
        [SerializeField]
        private TigerGameStateController _tigerGameStateController;
        [SerializeField]
        private TigerAnimator _tigerAnimator;
        [SerializeField]
        private TigerColliderController _tigerColliderController;
        [SerializeField]
        private splineMove _splineMove;
        [SerializeField]
        private PathManager _walkPath;
        [SerializeField]
        private PathManager _roundPath;
        [SerializeField]
        private PathManager _runPath;
        [SerializeField]
        private Transform _tigerTransform;
        [SerializeField]
        private AudioSource _tigerYell;
        #region Data

        public EventHandler<TigerModelDisappearArgs> OnTigerModelDisappear;
        public EventHandler OnTigerModelFirstJumpEnd;
        public EventHandler OnTigerModelJump2Disappear;
        /// <summary>
        /// Filled by InitTigerModel; zero until then.
        /// </summary>
        private Vector3 _tigerOriginPosition = Vector3.zero;
        private Vector3 _tigerOriginScale = Vector3.zero;

        private float _walkSpeed = 1.2f;

        private float _runSpeed = 4f;
        
        /// <summary>
        /// Yell ends needed in ShowTiger before moving to TigerRound.
        /// </summary>
        private int _yellCount = 3;
        /// <summary>
        /// Makes the Run start event set the run path only once per reset, even if the event fires
        /// again.
        /// </summary>
        private bool _runStartRecall = true;
        
        #endregion
        #region Method
        /// <summary>
        /// 初始化老虎模型
        /// </summary>
        public void InitTigerModel()
        {
            // Stores copies of the values, so later moves do not change the saved origin.
            _tigerOriginPosition = new Vector3(_tigerTransform.position.x, _tigerTransform.position.y, _tigerTransform.position.z);
            _tigerOriginScale = new Vector3(_tigerTransform.localScale.x, _tigerTransform.localScale.y, _tigerTransform.localScale.z);
        }

        /// <summary>
        /// 重置老虎模型
        /// </summary>
        public void ResetTigerModel()
        {
            // Rebuilds clip events so the callbacks below receive start and end calls.
            _tigerAnimator.InitAnimator();

            // A tween left from the last show (the disappearance's shrink) is stopped, so its
            // completion cannot hide the reset tiger.
            _tigerTransform.DOKill();
            _tigerTransform.position = _tigerOriginPosition;
            _tigerTransform.localScale = _tigerOriginScale;

            // A local captured by the closures, so each reset starts a fresh count at 0; e.g. the
            // jump end plays Yell, ends 1 and 2 replay Yell, and end 3 moves to TigerRound.
            int yellCountEnd = 0;

            _runStartRecall = true;
            //Yell Start
            _tigerAnimator.OnYellStart = (sender, args) =>
            {
                _tigerYell.Play();
            };
            //Yell End
            _tigerAnimator.OnYellEnd = (sender, args) =>
            {
                if (_tigerGameStateController.CurrentState == TigerGameState.ShowTiger)
                {
                    yellCountEnd++;
                    if (yellCountEnd >= _yellCount)
                    {
                        _tigerGameStateController.ExecuteState(TigerGameState.TigerRound);
                    }
                    else
                    {
                        _tigerAnimator.PlayAnimation(AnimationDefine.Yell);
                    }
                }
                else if (_tigerGameStateController.CurrentState == TigerGameState.TigerDisappear)
                {
                    // In TigerDisappear the count still rises but is not compared; a single yell
                    // leads straight to the final jump.
                    yellCountEnd ++;

                    // This jump fires OnJumpUpStart, a forward move, and then OnJumpUpEnd, which
                    // shrinks the tiger in this state.
                    _tigerAnimator.PlayAnimation(AnimationDefine.JumpUp);

                    if (OnTigerModelJump2Disappear!=null)
                    {
                        OnTigerModelJump2Disappear(this.transform,EventArgs.Empty);
                    }
                }
            };

            //JumpUp Start
            _tigerAnimator.OnJumpUpStart = (sender, args) =>
            {
                // Each jump moves the tiger 3 units along its facing over 0.5 s after a 0.5 s
                // delay; the round path is then moved to the landing spot.
                var endValue = _tigerTransform.position + _tigerTransform.forward * 3f;

                _tigerTransform.DOMove(endValue, 0.5f).SetDelay(0.5f).OnComplete(() => {
                    _roundPath.transform.position = _tigerTransform.position;
                });
            };
            //JumpUp End
            _tigerAnimator.OnJumpUpEnd = (sender, args) =>
            {
                if (_tigerGameStateController.CurrentState == TigerGameState.ShowTiger)
                {
                    _tigerAnimator.PlayAnimation(AnimationDefine.Yell);

                    if (OnTigerModelFirstJumpEnd != null)
                    {
                        OnTigerModelFirstJumpEnd(this.transform,EventArgs.Empty);
                    }
                }
                else if (_tigerGameStateController.CurrentState == TigerGameState.TigerDisappear)
                {
                    // Shrinks to 0.1 over 2 s, then hides the tiger and reports where it ended.
                    _tigerTransform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 2f).SetEase(Ease.Linear).OnComplete(()=>
                    {
                        _tigerTransform.gameObject.SetActive(false);

                        if (OnTigerModelDisappear != null)
                        {
                            OnTigerModelDisappear(this.transform, new TigerModelDisappearArgs()
                            {
                                EndPosition = _tigerTransform.position
                            });
                        }
                    });
                }
            };

            //Run Start
            _tigerAnimator.OnRunStart = (sender,args) =>
            {
                if (_runStartRecall)
                {
                    // The run path's last waypoint moves the show to TigerDisappear.
                    SetPath(_runSpeed, _runPath, () => {
                        _tigerGameStateController.ExecuteState(TigerGameState.TigerDisappear);
                    });
                    _runStartRecall = false;
                }
            };

            _tigerTransform.position = _tigerOriginPosition;
            _tigerTransform.localScale = _tigerOriginScale;
            // Idle is triggered and the tiger shown only after all handlers are in place.
            _tigerAnimator.PlayAnimation(AnimationDefine.Idle);
            _tigerTransform.gameObject.SetActive(true);
        }

        /// <summary>
        /// Tiger出现
        /// </summary>
        public void ShowTiger()
        {
            _tigerAnimator.PlayAnimation(AnimationDefine.Walk);
            // No end action: the walk is stopped by the gate trigger rather than by the path's
            // end.
            SetPath(_walkSpeed, _walkPath, null);
            // Fixes the facing to 180° yaw.
            _tigerTransform.rotation = Quaternion.Euler(0f, 180f, 0f);

            _tigerColliderController.OnCheckPointGate = (sender, args) => {
                // Moves this object and all its children, inactive ones included, to the Default
                // layer, then jumps and stops path movement.
                foreach (var item in transform.GetComponentsInChildren<Transform>(true))
                {
                    var go = item.gameObject;
                    go.layer = LayerMask.NameToLayer("Default");
                }
                _tigerAnimator.PlayAnimation(AnimationDefine.JumpUp);
                _splineMove.Stop();
            };       
        }

        /// <summary>
        /// Tiger绕场
        /// </summary>
        public void TigerWalkAround()
        {
            _tigerAnimator.PlayAnimation(AnimationDefine.Walk);
            // The round path's end moves the show to TigerRun.
            SetPath(_walkSpeed, _roundPath, () =>
            {
                _tigerGameStateController.ExecuteState(TigerGameState.TigerRun);
            });
        }

        /// <summary>
        /// Tiger奔跑
        /// </summary>
        public void TigerRun()
        {
            // The run path is moved to where the tiger stands; the move itself is started by the
            // Run clip's start event, not here.
            _runPath.transform.position = _tigerTransform.position;
            _tigerAnimator.PlayAnimation(AnimationDefine.Run);
        }

        /// <summary>
        /// Tiger消失
        /// </summary>
        public void TigerDisappear()
        {
            // Camera.main is the first enabled camera tagged MainCamera; the tiger faces it before
            // yelling.
            _tigerTransform.LookAt(Camera.main.transform);
            _tigerAnimator.PlayAnimation(AnimationDefine.Yell);
        }

        #region Other

        /// <summary>
        /// 设置Path
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="path"></param>
        private void SetPath(float speed, PathManager path, UnityEngine.Events.UnityAction endPathAction)
        {
            // Listeners left from the previous path are cleared so its end action cannot run
            // again, then only the last waypoint gets endPathAction; e.g. 5 waypoints gives index
            // 4.
            _splineMove.ChangeSpeed(speed);
            _splineMove.SetPath(path);
            ClearPathEvents();
            var lastIndex = path.GetWaypointCount() - 1;
            _splineMove.events[lastIndex].AddListener(endPathAction);
        }

        /// <summary>
        /// 清除Path事件
        /// </summary>
        private void ClearPathEvents()
        {
            for (int i = 0; i < _splineMove.events.Count; i++)
            {
                // RemoveAllListeners drops listeners added from code, such as those added by
                // SetPath.
                _splineMove.events[i].RemoveAllListeners();
            }
        }
        #endregion
        #endregion
    }
}
