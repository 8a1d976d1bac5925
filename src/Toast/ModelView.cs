/*
 * Controls one ordinary character that the player taps to call forward: it toggles its pointer,
 * talk canvas and touch target, fires animator triggers and plays its voice clip. IsShowed marks
 * that the character has been handled in the current run, and Init clears it. Walk and sound
 * coroutines report their ends through OnWalkEnd and OnSoundEnd, and ResetView returns the
 * character to the world position saved in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.Toast
{
    public class ModelView : MonoBehaviour
    {
        public string ModelName;
        public ModelTouchView ModelTouchView;

        private Animator _animator;
        private Vector3 _originPosition;

        private GameObject _point;
        private Canvas _talkCanvas;
        private AudioSource _sound;
        public bool IsShowed;

        public const string Trigger_Idle = "Idle";
        public const string Trigger_Talk = "Talk";
        public const string Trigger_Walk = "Walk";

        public EventHandler OnWalkEnd;
        public EventHandler OnSoundEnd;

        /// <summary>
        /// The presenter tweens local Z by WalkDistance over WalkSeconds, for example 1.5 units in
        /// 1.5 seconds, and IEWalkEnd waits the same WalkSeconds before raising OnWalkEnd.
        /// </summary>
        public float WalkSeconds = 1.5f;
        public float WalkDistance = 1.5f;

        void Awake()
        {
            ModelTouchView = GetComponentInChildren<ModelTouchView>();
            _animator = GetComponentInChildren<Animator>(true);

            // 원본 위치 저장용
            _originPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);

            _point = transform.Find("Point").gameObject;
            _talkCanvas = GetComponentInChildren<Canvas>(true);
            // Without includeInactive, only an AudioSource on an active object is found.
            _sound = GetComponentInChildren<AudioSource>();
        }

        /// <summary>
        /// EnableTouch(false) runs before ModelTouchView.Init, so the touch view ends inactive but
        /// with its availability flag set. It stays unresponsive until EnableTouch(true)
        /// reactivates it.
        /// </summary>
        public void Init()
        {
            IsShowed = false;

            EnableTalkCanvas(false);
            EnablePoint(false);
            EnableTouch(false);
            _animator.Play(Trigger_Idle);
            ModelTouchView.Init();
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

        public void PlayAnimation(string animationName)
        {
            _animator.SetTrigger(animationName);

            // 걷기 애니메이션 발동시 걸음이 끝난 시점 Invoke
            if (animationName == Trigger_Walk)
            {
                StartCoroutine(IEWalkEnd());
            }
        }

        private IEnumerator IEWalkEnd()
        {
            yield return new WaitForSeconds(WalkSeconds);
            OnWalkEnd?.Invoke(this, EventArgs.Empty);
        }

        public void PlaySound()
        {
            StartCoroutine(IEPlaySound());
        }

        // 대화에 사용되는 클립의 시간이 끝나는 시간 Invoke
        private IEnumerator IEPlaySound()
        {
            // The clip starts before the wait, and OnSoundEnd is read only after the full clip
            // length, so a handler set after PlaySound returns still runs.
            _sound.Play();
            yield return new WaitForSeconds(_sound.clip.length);
            OnSoundEnd?.Invoke(this, EventArgs.Empty);
        }

        public void ResetView()
        {
            transform.position = _originPosition;
            PlayAnimation(Trigger_Idle);
        }
    }
}
