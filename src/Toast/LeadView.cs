/*
 * Controls the lead character: it shows or hides its pointer, talk canvas and touch target, fires
 * animator triggers and plays two voice clips. Timed coroutines turn the dance, the walk and each
 * clip into callbacks (OnDanceEnd, OnWalkEnd, OnSound0End, OnSound1End), which the caller assigns
 * before or right after starting the action. Awake caches child components and the starting world
 * position, and ResetView later restores that position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.Toast
{
    public class LeadView : MonoBehaviour
    {
        public string ModelName;
        public ModelTouchView ModelTouchView;

        private Animator _animator;
        private Vector3 _originPosition;

        private GameObject _point;
        private Canvas _talkCanvas;
        [SerializeField]
        private AudioSource _sound0;
        [SerializeField]
        private AudioSource _sound1;

        public const string Trigger_Idle = "Idle";
        public const string Trigger_Dance = "Dance";
        public const string Trigger_Talk = "Talk";
        public const string Trigger_Walk = "Walk";

        public EventHandler OnSound0End;
        public EventHandler OnSound1End;
        public EventHandler OnDanceEnd;
        public EventHandler OnWalkEnd;

        /// <summary>
        /// This is a fixed wait before OnDanceEnd, in seconds, and it is not read from the
        /// animation clip, so changing the dance clip does not change when OnDanceEnd fires.
        /// </summary>
        private float _danceTime = 41f;
        /// <summary>
        /// The presenter uses this as the walk tween duration, and IEWalkEnd uses it as its delay,
        /// so OnWalkEnd fires when the move finishes.
        /// </summary>
        public float WalkSeconds = 2f;
        public float WalkDistance = 2f;

        void Awake()
        {
            ModelTouchView = GetComponentInChildren<ModelTouchView>();
            _animator = GetComponentInChildren<Animator>(true);

            // 원본 위치 저장
            _originPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);

            // Find looks only at direct children named Point; if there is none, reading gameObject
            // throws during Awake.
            _point = transform.Find("Point").gameObject;
            _talkCanvas = GetComponentInChildren<Canvas>(true);
        }

        /// <summary>
        /// ModelTouchView.Init runs before EnableTouch(false), so the touch target ends both
        /// inactive and unavailable; Animator.Play jumps straight to the Idle state instead of
        /// waiting for a trigger transition.
        /// </summary>
        public void Init()
        {
            ModelTouchView.Init();

            // 초기 상태 셋업
            EnableTalkCanvas(false);
            EnablePoint(false);
            EnableTouch(false);
            _animator.Play(Trigger_Idle);
        }

        public void PlayAnimation(string triggerName)
        {
            _animator.SetTrigger(triggerName);

            // 거품 대중춤일 경우 커루틴 발동 -> 끝나면 대화 
            if (triggerName == Trigger_Dance)
            {
                StartCoroutine(IEDanceEnd());
            }

            // 걷기 애니메이션 발동시 걸음이 끝난 시점 Invoke
            if(triggerName == Trigger_Walk)
            {
                StartCoroutine(IEWalkEnd());
            }
        }

        // 거품 대중춤 애니메이션이 끝나는 시점 Invoke
        private IEnumerator IEDanceEnd()
        {
            yield return new WaitForSeconds(_danceTime);
            OnDanceEnd?.Invoke(this, EventArgs.Empty);
        }

        private IEnumerator IEWalkEnd()
        {
            yield return new WaitForSeconds(WalkSeconds);
            OnWalkEnd?.Invoke(this, EventArgs.Empty);
        }

        public void EnableTalkCanvas(bool isActive)
        {
            _talkCanvas.gameObject.SetActive(isActive);
        }

        public void EnablePoint(bool isActive)
        {
            _point.gameObject.SetActive(isActive);
        }

        public void EnableTouch(bool isActive)
        {
            ModelTouchView.SetAvailable(isActive);
            ModelTouchView.gameObject.SetActive(isActive);
        }

        public void PlaySound0()
        {
            StartCoroutine(IEPlaySound(_sound0));
        }

        public void PlaySound1()
        {
            StartCoroutine(IEPlaySound(_sound1));
        }

        // 대화에 사용되는 클립의 시간이 끝나는 시간 Invoke
        private IEnumerator IEPlaySound(AudioSource sound)
        {
            // Play runs before the first yield, so a handler assigned right after PlaySound0 or
            // PlaySound1 returns is still in place when the wait ends. For example, a 3.2 second
            // clip raises its end event 3.2 seconds after it starts.
            sound.Play();
            yield return new WaitForSeconds(sound.clip.length);
            // The source reference decides which end event fires; if both fields pointed at the
            // same source, only OnSound0End would fire.
            if (sound == _sound0)
            {
                OnSound0End?.Invoke(this, EventArgs.Empty);
            }
            else if ( sound == _sound1 )
            {
                OnSound1End?.Invoke(this, EventArgs.Empty);
            }
        }

        public void ResetView()
        {
            // This restores the world position captured in Awake, which undoes the local Z move
            // done by the walk tween.
            transform.position = _originPosition;
            PlayAnimation(Trigger_Idle);
        }
    }


}
