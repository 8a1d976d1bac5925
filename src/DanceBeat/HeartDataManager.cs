/*
 * Spawns and tears down the hearts of the dance game and keeps a registry of them. Two coroutines
 * place new prefabs at random points inside the box spanned by _point0 and _point1. Regular hearts
 * spawn without end at 2–3 second gaps; bonus hearts spawn at 0.2–0.5 second gaps for ten seconds,
 * after which OnBonusFinished is raised. Each spawn instantiates the heart, its success and
 * failure effects and, for regular hearts, a UI flyer, and records them together in a HeartData or
 * HeartBonusData. It then wires the heart to HeartUIPresenter and calls its Init. Hearts and the
 * presenter later look up their group by exploder or flyer to destroy every piece at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENNOTIA.Town.DanceBeat
{
    public class HeartDataManager : MonoBehaviour
    {
        public HeartExploder HeartPrefab;
        public HeartBonusExploder HeartBonusExploder;
        public GameObject ExplodeEffectPrefab;
        public GameObject FailedExplodeEffectPrefab;
        public RectTransform FlyerPrefab;

        [SerializeField] private Transform _heartParent;
        [SerializeField] private Transform _fxParent;
        [SerializeField] private Transform _uiParent;

        [SerializeField] private HeartUIPresenter _heartUiPresenter;

        [SerializeField] private Transform _point0;
        [SerializeField] private Transform _point1;

        private readonly List<HeartData> _heartDatas = new List<HeartData>();

        private float _delayMin = 2f;
        private float _delayMax = 3f;

        public EventHandler OnBonusFinished;

        private readonly List<HeartBonusData> _bonusDatas = new List<HeartBonusData>();

        private float _delayBonusMin = 0.2f;
        private float _delayBonusMax = 0.5f;

        private float _bonusTime = 10f; 

        /// <summary>
        /// The running enumerator is kept so the matching Stop method can halt it. Stop clears the
        /// field, so the next Start builds a fresh enumerator with new bounds and, for bonuses, a
        /// new ten-second window.
        /// </summary>
        private IEnumerator IECreatingHeart;

        private IEnumerator IECreatingBonus;


        public void StartCreatingHeart()
        {
            if (IECreatingHeart == null) IECreatingHeart = IECreateHeart();
            StartCoroutine(IECreatingHeart);
        }

        public void StartCreatingBonus()
        {
            if (IECreatingBonus == null) IECreatingBonus = IECreateBonus();
            StartCoroutine(IECreatingBonus);
        }

        public void StopCreatingHeart()
        {
            if (IECreatingHeart != null)
            {
                StopCoroutine(IECreatingHeart);
                IECreatingHeart = null;
            }
        }

        public void StopCreatingBonus()
        {
            if (IECreatingBonus != null)
            {
                StopCoroutine(IECreatingBonus);
                IECreatingBonus = null;
            }
        }

        public void ResetGame()
        {
            StopCreatingHeart();
            while (_heartDatas.Count > 0)
            {
                // Index 0 is taken on each pass because DestroyHeartData removes the entry from
                // the list, so the loop ends once every group is gone.
                DestroyHeartData(_heartDatas[0]);
            }

            StopCreatingBonus();
            while (_bonusDatas.Count > 0)
            {
                DestroyBonusData(_bonusDatas[0]);
            }

            // Only the presenter's slider and full-heart flag are reset here; its score total
            // stays.
            _heartUiPresenter.ResetGame();
        }

        #region Heart
        private IEnumerator IECreateHeart()
        {
            // The bounds are read once when the coroutine starts, so moving the two points later
            // does not affect a running spawner. Random.Range then picks each axis independently
            // within them.
            var minX = Mathf.Min(_point0.localPosition.x, _point1.localPosition.x);
            var maxX = Mathf.Max(_point0.localPosition.x, _point1.localPosition.x);
            var minY = Mathf.Min(_point0.localPosition.y, _point1.localPosition.y);
            var maxY = Mathf.Max(_point0.localPosition.y, _point1.localPosition.y);
            var minZ = Mathf.Min(_point0.localPosition.z, _point1.localPosition.z);
            var maxZ = Mathf.Max(_point0.localPosition.z, _point1.localPosition.z);

            // Runs until StopCreatingHeart or ResetGame stops it. The spawn comes before the wait,
            // so the first heart appears immediately.
            while (true)
            {
                var randomX = UnityEngine.Random.Range(minX, maxX);
                var randomY = UnityEngine.Random.Range(minY, maxY);
                var randomZ = UnityEngine.Random.Range(minZ, maxZ);

                CreateHeartData(new Vector3(randomX, randomY, randomZ));

                var random = UnityEngine.Random.Range(_delayMin, _delayMax);
                yield return new WaitForSeconds(random);
            }
        }

        public HeartData CreateHeartData(Vector3 heartStartPosition)
        {
            var heart = Instantiate(HeartPrefab, _heartParent);
            var fx = Instantiate(ExplodeEffectPrefab, _fxParent);
            var failedFx = Instantiate(FailedExplodeEffectPrefab, _fxParent);
            var flyer = Instantiate(FlyerPrefab, _uiParent);

            var heartData = new HeartData
            {
                HeartExplode = heart,
                HeartFX = fx,
                HeartFailedFX = failedFx,
                HeartFlyer = flyer
            };

            // Registering here is what lets DestroyHeartData later find the group from the heart
            // or from its flyer.
            _heartDatas.Add(heartData);

            heart.transform.localPosition = heartStartPosition;
            heart.gameObject.SetActive(true);

            // The presenter assigns the heart's OnRaiseHeart handler, which moves this flyer and
            // finally destroys the group through DestroyHeartData(flyer).
            _heartUiPresenter.AddExplodeRecall(heart, flyer);
            heart.Init(this, heartData);


            return heartData;
        }

        public HeartData GetHeartData(HeartExploder heartExploder)
        {
            // List.Find returns null when no group matches, and the destroy overloads pass that on
            // to DestroyHeartData(HeartData), which treats it as a no-op.
            return _heartDatas.Find(x => x.HeartExplode == heartExploder);
        }

        public HeartData GetHeartData(RectTransform heartFlyer)
        {
            return _heartDatas.Find(x => x.HeartFlyer == heartFlyer);
        }

        public void DestroyHeartData(HeartExploder heartExploder)
        {
            DestroyHeartData(GetHeartData(heartExploder));
        }

        public void DestroyHeartData(RectTransform heartFlyer)
        {
            DestroyHeartData(GetHeartData(heartFlyer));
        }

        public void DestroyHeartData(HeartData heartData)
        {
            // A null group is ignored, so a second destroy request for a heart already removed
            // does nothing. Unity's Destroy takes effect at the end of the frame, while the list
            // entry is removed at once.
            if (heartData != null)
            {
                Destroy(heartData.HeartExplode.gameObject);
                Destroy(heartData.HeartFX.gameObject);
                Destroy(heartData.HeartFlyer.gameObject);
                Destroy(heartData.HeartFailedFX.gameObject);

                _heartDatas.Remove(heartData);
            }
        }

        #endregion

        #region Bonus

        private IEnumerator IECreateBonus()
        {
            var minX = Mathf.Min(_point0.localPosition.x, _point1.localPosition.x);
            var maxX = Mathf.Max(_point0.localPosition.x, _point1.localPosition.x);
            var minY = Mathf.Min(_point0.localPosition.y, _point1.localPosition.y);
            var maxY = Mathf.Max(_point0.localPosition.y, _point1.localPosition.y);
            var minZ = Mathf.Min(_point0.localPosition.z, _point1.localPosition.z);
            var maxZ = Mathf.Max(_point0.localPosition.z, _point1.localPosition.z);

            var nowTime = Time.time;
            // Elapsed time is checked after each wait, so spawning continues as long as at most
            // ten seconds have passed since the start. With 0.2–0.5 second gaps that is roughly 20
            // to 50 bonus hearts.
            while ((Time.time - nowTime) <= _bonusTime)
            {
                var randomX = UnityEngine.Random.Range(minX, maxX);
                var randomY = UnityEngine.Random.Range(minY, maxY);
                var randomZ = UnityEngine.Random.Range(minZ, maxZ);

                CreateBonusData(new Vector3(randomX, randomY, randomZ));

                var random = UnityEngine.Random.Range(_delayBonusMin, _delayBonusMax);
                yield return new WaitForSeconds(random);
            }

            // Raised once when the window closes, even though bonus hearts spawned near the end
            // may still be on screen.
            if (OnBonusFinished != null) OnBonusFinished(this, EventArgs.Empty);
        }

        /// <summary>
        /// Same steps as CreateHeartData, but no flyer is created because bonus scoring moves no UI
        /// object.
        /// </summary>
        private HeartBonusData CreateBonusData(Vector3 heartStartPosition)
        {
            var bonus = Instantiate(HeartBonusExploder, _heartParent);
            var fx = Instantiate(ExplodeEffectPrefab, _fxParent);
            var failedFx = Instantiate(FailedExplodeEffectPrefab, _fxParent);

            var heartData = new HeartBonusData
            {
                HeartBonusExplode = bonus,
                HeartFX = fx,
                HeartFailedFX = failedFx
            };

            _bonusDatas.Add(heartData);

            bonus.transform.localPosition = heartStartPosition;
            bonus.gameObject.SetActive(true);

            _heartUiPresenter.AddBonusRecall(bonus);
            bonus.Init(this, heartData);


            return heartData;
        }

        public HeartBonusData GetBonusData(HeartBonusExploder bonusExploder)
        {
            return _bonusDatas.Find(x => x.HeartBonusExplode == bonusExploder);
        }


        public void DestroyBonusData(HeartBonusExploder bonusExploder)
        {
            DestroyBonusData(GetBonusData(bonusExploder));
        }

        public void DestroyBonusData(HeartBonusData bonusData)
        {
            // As with hearts, a null or already removed group is skipped.
            if (bonusData != null)
            {
                Destroy(bonusData.HeartBonusExplode.gameObject);
                Destroy(bonusData.HeartFX.gameObject);
                Destroy(bonusData.HeartFailedFX.gameObject);

                _bonusDatas.Remove(bonusData);
            }
        }

        #endregion
    }

    /// <summary>
    /// Groups the objects instantiated for one regular heart so they are destroyed together.
    /// </summary>
    public class HeartData
    {
        public HeartExploder HeartExplode;
        public GameObject HeartFX;
        public GameObject HeartFailedFX;
        public RectTransform HeartFlyer;
    }

    /// <summary>
    /// Bonus counterpart of HeartData, without a flyer.
    /// </summary>
    public class HeartBonusData
    {
        public HeartBonusExploder HeartBonusExplode;
        public GameObject HeartFX;
        public GameObject HeartFailedFX;
    }
}
