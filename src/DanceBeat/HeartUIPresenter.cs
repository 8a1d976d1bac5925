/*
 * Turns raised hearts into score and slider progress on the 2D UI. HeartDataManager calls
 * AddExplodeRecall or AddBonusRecall for every spawn, and the handler installed there adds the
 * heart's points to the running total at once. For a regular heart, the flyer then travels from
 * the heart's screen position to the heart icon. On arrival it fills the slider and destroys the
 * heart's group. Bonus hearts are destroyed two seconds after scoring.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RENNOTIA.Town.DanceBeat;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.DanceBeat
{
    public class HeartUIPresenter : MonoBehaviour
    {
        [SerializeField] private Camera _camera3D;
        [SerializeField] private Camera _camera2D;

        [SerializeField] private RectTransform _heartImage;
        [SerializeField] private Slider _slider;
        [SerializeField] private AudioSource _addAudioSource;
        [SerializeField] private ScoreView _scoreView;


        public event EventHandler OnHeartFull;

        private HeartDataManager _heartDataManager;
        /// <summary>
        /// Running score; ResetGame leaves it, RestartGame clears it.
        /// </summary>
        private  int _points;
        /// <summary>
        /// Lets OnHeartFull fire only once per game, until ResetGame sets it back.
        /// </summary>
        private bool isFirstFull = true;

        private int scoreFactor = 10;

        private void Awake()
        {
            _heartDataManager = FindObjectOfType<HeartDataManager>();
        }

        public void AddExplodeRecall(HeartExploder heartExploder, RectTransform flyer)
        {
            // Assigned with =, so this handler replaces any other subscriber on the heart.
            heartExploder.OnRaiseHeart = (sender, args) =>
            {
                var position2D = (Vector3)GetPosition2D(args.Sender.position);
                flyer.gameObject.SetActive(true);
                flyer.anchoredPosition = position2D;

                // Scale is added, not set, so the flyer grows by the heart's Magnification on top
                // of its prefab scale.
                flyer.localScale += new Vector3(args.Magnification, args.Magnification, args.Magnification);

                var intScore = GetIntScore(args.Points);

                _points += intScore;

                _scoreView.SetScore(_points);
                _scoreView.SetScoreFlyer(position2D, intScore);

                flyer.DOAnchorPos(_heartImage.anchoredPosition, 1f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    _addAudioSource.Play();
                    flyer.gameObject.SetActive(false);
                    // Raw points are divided by 100: a 5-point heart adds 0.05, so about twenty
                    // such releases fill the slider.
                    _slider.value += (args.Points / 100f);
                    if (_slider.value >= 1f && isFirstFull)
                    {
                        if (OnHeartFull != null)
                            OnHeartFull(this, EventArgs.Empty);
                        isFirstFull = false;
                    }

                    flyer.DOKill();
                    _heartDataManager.DestroyHeartData(flyer);
                });
            };
        }

        public void AddBonusRecall(HeartBonusExploder bonusExploder)
        {
            bonusExploder.OnRaiseHeart = (sender, args) =>
            {
                var point2D = GetPosition2D(args.Sender.position);
                var intScore = GetIntScore(args.Points);

                _points += intScore;
                _scoreView.SetScore(_points);
                _scoreView.SetScoreFlyer(point2D, intScore);

                // The coroutine runs on this presenter because the bonus heart has already
                // deactivated itself.
                StartCoroutine(IELateDestroyBonusData(bonusExploder));
            };
        }


        private Vector2 GetPosition2D(Vector3 position3D)
        {
            // World to viewport on the 3D camera, then viewport to screen on the 2D camera, maps
            // the heart onto the UI.
            var viewportPosition = _camera3D.WorldToViewportPoint(position3D);

            return _camera2D.ViewportToScreenPoint(viewportPosition);
        }

        private int GetIntScore(float score)
        {
            // Truncates toward zero: 7.5 points become 75, 4.95 become 49.
            return (int)(score * scoreFactor);
        }

        private IEnumerator IELateDestroyBonusData(HeartBonusExploder bonusExploder)
        {
            yield return new WaitForSeconds(2f);

            _heartDataManager.DestroyBonusData(bonusExploder);
        }

        private void SetAnchors(RectTransform anchorOrigin, RectTransform anchorFollower)
        {
            anchorFollower.anchorMax = anchorOrigin.anchorMax;
            anchorFollower.anchorMin = anchorOrigin.anchorMin;
            anchorFollower.pivot = anchorOrigin.pivot;
        }

        public void ResetGame()
        {
            isFirstFull = true;
            _slider.value = 0f;
        }

        public void RestartGame()
        {
            ResetGame();
            _points = 0;
            _scoreView.ResetScore();
        }

        public int GetPoints()
        {
            return _points;
        }
    }
}
