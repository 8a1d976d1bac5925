/*
 * A bonus heart that drifts upward for six seconds while swaying sideways and is scored by a
 * single touch. HeartDataManager instantiates it and then calls Init to hand over the explosion
 * effects it created for it. Start hooks up the touch and launches two independent tweens. A touch
 * stops the tweens, raises OnRaiseHeart with fixed points, plays the success effect and
 * deactivates the heart, leaving its removal to the event handler. If the climb finishes
 * untouched, the failed effect plays and the heart asks the manager to destroy its group one
 * second later.
 */
using System;
using System.Collections;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using RENNOTIA.Town.DanceBeat;
using UnityEngine;

namespace RENNOTIA.Town.DanceBeat
{
    public class HeartBonusExploder : MonoBehaviour
    {
        /// <summary>
        /// The climb to local y = 2 always takes this long, so hearts spawned lower rise faster.
        /// </summary>
        private float _upSeconds = 6;

        [SerializeField] private QuickTouch _touchStart;

        [SerializeField] private Transform _heartModel;
        [SerializeField] private ParticleSystem _heartParticle;

        private HeartDataManager _heartDataManager;
        private HeartBonusData _bonusData;

        private GameObject _explosionEffect;

        private GameObject _failedExplosionEffect;

        public EventHandler<PointsArgs> OnRaiseHeart;
        private float _pointsFactor = 5f;
        private float _scaleCount;
        private readonly float _offsetTimeMin = 0.5f;

        private readonly float _offSetTimeMax = 1f;
        /// <summary>
        /// Bonus hearts have no hold timer, so this constant fixes the score: each touch yields 1.5
        /// × 5 = 7.5 points.
        /// </summary>
        private float _waitSeconds = 1.5f;

        private Vector3 _startLocalPosition;

        private Tweener _leftRightTweener;

        private Tweener _upTweener;

        public void Init(HeartDataManager heartDataManager, HeartBonusData bonusData)
        {
            _heartDataManager = heartDataManager;
            _bonusData = bonusData;

            // With null data the effect fields stay unset, so both explode methods depend on Init
            // having received data.
            if (_bonusData != null)
            {
                _explosionEffect = _bonusData.HeartFX;
                _failedExplosionEffect = _bonusData.HeartFailedFX;
            }
        }

        private void Start()
        {
            _touchStart.onTouch.AddListener(OnTouchStart);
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

        /// <summary>
        /// MoveLeft and MoveRight call each other on completion. The heart swings between its start
        /// x and 0.25 units to the left, each leg lasting a random 0.5 to 1 second, until the
        /// tweener is killed.
        /// </summary>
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
            // Stopping the tweens first keeps their completion callbacks, including
            // OnMoveUpComplete, from firing after the heart has been scored.
            StopMoving();

            if (OnRaiseHeart != null)
                OnRaiseHeart(this, new PointsArgs
                {
                    Sender = transform,
                    Points = _waitSeconds * _pointsFactor
                });

            StartExplode();
            // The effects are separate objects, so they keep playing after this heart is hidden.
            gameObject.SetActive(false);
        }

        private IEnumerator IELateDestroy()
        {
            StartFailedExplode();
            yield return new WaitForSeconds(1f);

            _heartDataManager.DestroyBonusData(this);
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
