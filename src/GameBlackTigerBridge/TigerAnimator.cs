/*
 * Turns the tiger's animation clips into C# events. InitAnimator rewrites every clip's animation
 * events so that its first and last frame call OnAnimationStart and OnAnimationEnd with the clip
 * name. Those methods raise the matching EventHandler fields, with the clip name as sender.
 * InitAnimator must run before the callbacks are expected. PlayAnimation only sets Animator
 * triggers.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
    public class TigerAnimator : MonoBehaviour
    {
        private Animator _animator;
        private RuntimeAnimatorController _animatorController;
        #region YellEvent
        public EventHandler OnYellStart;
        public EventHandler OnYellEnd;
        #endregion
        #region JumpUpEvent
        public EventHandler OnJumpUpStart;
        public EventHandler OnJumpUpEnd;
        #endregion
        #region RunEvent
        public EventHandler OnRunStart;
        #endregion

        void Awake()
        {
            // Animation events are delivered to scripts on the Animator's GameObject, so this
            // component must sit beside the Animator.
            _animator = GetComponent<Animator>();
        }

        public void InitAnimator()
        {
            _animatorController = _animator.runtimeAnimatorController;
            foreach (var clip in _animatorController.animationClips)
            {
                // Clearing first makes InitAnimator repeatable: after any number of calls each
                // clip carries exactly these two events.
                clip.events = null;
                var startEvent = new AnimationEvent
                {
                    functionName = "OnAnimationStart",
                    stringParameter = clip.name,
                    time = 0f
                };
                clip.AddEvent(startEvent);
                // Placed at clip.length so it fires when playback reaches the clip's end.
                var endEvent = new AnimationEvent
                {
                    functionName = "OnAnimationEnd",
                    stringParameter = clip.name,
                    time = clip.length
                };
                clip.AddEvent(endEvent);
            }
        }

        private void OnAnimationStart(string clipName)
        {
            // Matched against clip names, not trigger names; only Yell, JumpUp and Run raise start
            // events, and any other clip is ignored.
            switch (clipName)
            {
                case "Yell":
                    if (OnYellStart != null)
                    {
                        OnYellStart(clipName, EventArgs.Empty);
                    }
                    break;
                case "JumpUp":
                    if (OnJumpUpStart!=null)
                    {
                        OnJumpUpStart(clipName,EventArgs.Empty);
                    }
                    break;
                case "Run":
                    if (OnRunStart!=null)
                    {
                        OnRunStart(clipName,EventArgs.Empty);
                    }
                    break;
            }
       }

        private void OnAnimationEnd(string clipName)
        {
            // Only Yell and JumpUp raise end events; Run has none.
            switch (clipName)
            {
                case "Yell":
                    if (OnYellEnd != null)
                    {
                        OnYellEnd(clipName, EventArgs.Empty);
                    }
                    break;
                case "JumpUp":
                    if (OnJumpUpEnd!=null)
                    {
                        OnJumpUpEnd(clipName,EventArgs.Empty);
                    }
                    break;            
            }
        }

        public void PlayAnimation(string triggerName)
        {
            // A trigger stays set until an Animator transition consumes it.
            _animator.SetTrigger(triggerName);
        }
    }
}
