/*
 * A regular heart that the player charges by holding a finger on it. Like the bonus heart, it
 * rises and sways through two tweens until touched. A touch freezes it and starts a growth
 * coroutine and a 1.5-second countdown, both of which share the _isAvailable flag. Releasing with
 * the same finger before time runs out raises OnRaiseHeart with points from the held time and a
 * scale bonus from the growth ticks, then plays the success effect and hides the heart. If the
 * countdown ends first, or the heart reaches the top untouched, the failed effect plays and the
 * heart's group is destroyed a second later.
 */
using System;
using System.Collections;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using RENNOTIA.Town.DanceBeat;
using UnityEngine;

namespace RENNOTIA.Town.DanceBeat
{
    public class HeartExploder : MonoBehaviour
    {
        /// <summary>
        /// Hold time limit; _waitSeconds counts up toward it in 0.1 second steps.
        /// </summary>
        private float _countDownSeconds = 1.5f;
        private float _upSeconds = 6;

        private readonly float _scaleUpFactor = 0.01f;
        private readonly float _fxSpeedUpFactor = 0.1f;

        [SerializeField] private QuickTouch _touchStart;
        [SerializeField] private QuickTouch _touchDown;
        [SerializeField] private QuickTouch _touchUp;

        [SerializeField] private Transform _heartModel;
        [SerializeField] private ParticleSystem _heartParticle;
        [SerializeField] private AudioSource _hitAudioSource;

        private HeartDataManager _heartDataManager;
        private HeartData _heartData;
        private GameObject _explosionEffect;

        private GameObject _failedExplosionEffect;

        public EventHandler<PointsArgs> OnRaiseHeart;

        /// <summary>
        /// Seconds held so far, multiplied by _pointsFactor to give the points: a release after
        /// about 1.0 s gives 1.0 × 5 = 5 points.
        /// </summary>
        private float _waitSeconds;
        private float _pointsFactor = 5f;
        /// <summary>
        /// Number of growth ticks; multiplied by _scaleUpFactor it becomes the flyer's scale
        /// increase, so 60 ticks give 0.6.
        /// </summary>
        private float _scaleCount;
        private IEnumerator _IEHeartShaking;

        private IEnumerator _IECountingDown;

        /// <summary>
        /// True only while a finger holds the heart. It gates OnTouchStart and OnTouchUp and ends
        /// the growth loop.
        /// </summary>
        private bool _isAvailable;
        private readonly float _offsetTimeMin = 0.5f;

        private readonly float _offSetTimeMax = 1f;
        private Vector3 _startLocalPosition;

        private Vector3 _scaleUp;

        private Tweener _leftRightTweener;
        private Tweener _upTweener;

        private int _fingerIndex;

        public void Init(HeartDataManager heartDataManager, HeartData heartData)
        {
            _heartDataManager = heartDataManager;
            _heartData = heartData;

            if (_heartData != null)
            {
                _explosionEffect = _heartData.HeartFX;
                _failedExplosionEffect = _heartData.HeartFailedFX;
            }
        }

        private void Start()
        {
            _touchStart.onTouch.AddListener(OnTouchStart);
            _touchDown.onTouch.AddListener(OnTouchDown);
            _touchUp.onTouch.AddListener(OnTouchUp);
            // Release is also handled when the finger lifts away from the heart, so sliding off
            // still ends the hold.
            _touchUp.onTouchNotOverMe.AddListener(OnTouchUp);
            StartMoving();
        }

        private void StopMoving()
        {
            if (_leftRightTweener != null) _leftRightTweener.Kill();
            if (_upTweener != null) _upTweener.Kill();
        }

        private void StartMoving()
        {
            _startLocalPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            MoveLeft();
            MoveUp();
        }

        private void MoveLeft()
        {
            var to = _startLocalPosition.x - 0.25f;
            var duration = UnityEngine.Random.Range(_offsetTimeMin, _offSetTimeMax);
            _leftRightTweener = transform.DOLocalMoveX(to, duration).SetEase(Ease.Linear)
                .OnComplete(MoveRight);
        }

        private void MoveRight()
        {
            var to = _startLocalPosition.x;
            var duration = UnityEngine.Random.Range(_offsetTimeMin, _offSetTimeMax);
            _leftRightTweener = transform.DOLocalMoveX(to, duration).SetEase(Ease.Linear)
                .OnComplete(MoveLeft);
        }

        private void MoveUp()
        {
            _upTweener = transform.DOLocalMoveY(2f, _upSeconds).SetEase(Ease.Linear)
                .OnComplete(OnMoveUpComplete);
        }

        private void OnMoveUpComplete()
        {
            if (_leftRightTweener != null) _leftRightTweener.Kill();
            if (_upTweener != null) _upTweener.Kill();
            StartCoroutine(IELateDestroy());
        }

        private void OnTouchStart(Gesture gesture)
        {
            // A second finger on a heart already held is ignored.
            if (_isAvailable) return;
            _isAvailable = true;
            // Remembered so that only this finger's release ends the hold.
            _fingerIndex = gesture.fingerIndex;
            StartHeartShaking();
            StartCountingDown();
            _hitAudioSource.Play();

            // Freezing the heart keeps its rise tween from reaching OnMoveUpComplete during a
            // hold.
            StopMoving();
        }

        private void OnTouchDown(Gesture gesture)
        {
        }

        private void OnTouchUp(Gesture gesture)
        {
            if (_fingerIndex == gesture.fingerIndex)
                if (_isAvailable)
                {
                    _isAvailable = false;
                    StopHeartShaking();
                    if (_IECountingDown != null)
                        StopCoroutine(_IECountingDown);
                    if (OnRaiseHeart != null)
                        OnRaiseHeart(this, new PointsArgs
                        {
                            Sender = transform,
                            Points = _waitSeconds * _pointsFactor,
                            Magnification = _scaleCount * _scaleUpFactor
                        });

                    StartExplode();
                    // Deactivating the object also stops its remaining coroutines. The flyer path
                    // in HeartUIPresenter removes the group afterwards.
                    gameObject.SetActive(false);
                }
        }

        private void StartHeartShaking()
        {
            if (_IEHeartShaking == null) _IEHeartShaking = IEHeartShake();

            ResetHeartShake();

            StartCoroutine(_IEHeartShaking);
        }

        private void StopHeartShaking()
        {
            if (_IEHeartShaking != null) StopCoroutine(_IEHeartShaking);
            ResetHeartShake();
        }

        private void StartCountingDown()
        {
            if (_IECountingDown == null) _IECountingDown = IECountDown();
            StartCoroutine(_IECountingDown);
        }

        private void ResetHeartShake()
        {
            _scaleUp = new Vector3(_scaleUpFactor, _scaleUpFactor, _scaleUpFactor);
        }

        private IEnumerator IEHeartShake()
        {
            // Each tick grows the model by 0.01 per axis and speeds the particles up by 0.1. A
            // 0.01 second wait resumes no faster than once per frame, so the growth rate depends
            // on the frame rate.
            while (_isAvailable)
            {
                _scaleCount++;
                _heartModel.localScale += _scaleUp;
                var main = _heartParticle.main;
                main.simulationSpeed += _fxSpeedUpFactor;

                yield return new WaitForSeconds(0.01f);
            }
        }

        private IEnumerator IECountDown()
        {
            // Starting from zero, about 15 steps of 0.1 reach the 1.5 second limit.
            while (_waitSeconds < _countDownSeconds)
            {
                _waitSeconds = _waitSeconds + 0.1f;
                yield return new WaitForSeconds(0.1f);
            }

            Debug.Log("TimeUp");

            // Clearing the flag ends the growth loop and makes a later OnTouchUp do nothing, so a
            // timed-out heart scores nothing.
            _isAvailable = false;
            StopMoving();
            StartCoroutine(IELateDestroy());
        }

        /// <summary>
        /// Shared by the timeout and the untouched climb. The one-second wait leaves the failed
        /// effect playing before DestroyHeartData removes the heart, its effects and its flyer.
        /// </summary>
        private IEnumerator IELateDestroy()
        {
            StartFailedExplode();
            yield return new WaitForSeconds(1f);

            _heartDataManager.DestroyHeartData(this);
        }

        private void StartExplode()
        {
            _explosionEffect.gameObject.SetActive(true);

            _explosionEffect.GetComponent<EffectFX>().PlayFX(transform.position, _heartModel.localScale);

            _heartModel.gameObject.SetActive(false);
            GetComponent<Collider>().enabled = false;
        }

        private void StartFailedExplode()
        {
            _failedExplosionEffect.gameObject.SetActive(true);

            _failedExplosionEffect.GetComponent<EffectFX>().PlayFX(transform.position, _heartModel.localScale);

            _heartModel.gameObject.SetActive(false);
            GetComponent<Collider>().enabled = false;
        }
    }
}
