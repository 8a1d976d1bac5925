/*
 * Keeps a reusable set of ScoreFlyer instances parented under this object. Awake pre-creates
 * _maxCount inactive flyers. SpawnEntity reuses the first inactive one or creates a new one when
 * all are busy. DespawnEntity deactivates a flyer, or destroys it while the list is above
 * _maxCount, so the pool shrinks back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.DanceBeat
{
    public class ScorePool : MonoBehaviour
    {
        [SerializeField] private ScoreFlyer _scoreFlyerPrefab;
        [SerializeField] private int _maxCount;

        private List<ScoreFlyer> _scoreFlyers = new List<ScoreFlyer>();

        private void Awake()
        {
            if (_maxCount == 0)
            {
                Debug.LogWarning("You are using a 0 count ScoreFlyerPool");
            }

            for (int i = 0; i < _maxCount; i++)
            {
                CreateEntity();
            }
        }

        public ScoreFlyer SpawnEntity(Vector3 anchoredPosition)
        {
            ScoreFlyer scoreFlyer = _scoreFlyers.Find(x => !x.gameObject.activeSelf);

            // Find returns null when every flyer is active; the Unity bool check then grows the
            // pool.
            if (!scoreFlyer)
            {
                scoreFlyer = CreateEntity();
            }
            
            scoreFlyer.SetAnchoredPosition(anchoredPosition);

            scoreFlyer.gameObject.SetActive(true);

            return scoreFlyer;
        }

        public void DespawnEntity(ScoreFlyer scoreFlyer)
        {
            if (_scoreFlyers.Contains(scoreFlyer))
            {
                // Example: with _maxCount 3 and 5 flyers listed, despawns destroy flyers until 3
                // remain, then later ones are only deactivated.
                if (_scoreFlyers.Count > _maxCount)
                {
                    _scoreFlyers.Remove(scoreFlyer);
                    Destroy(scoreFlyer.gameObject);
                }
                else
                {
                    scoreFlyer.gameObject.SetActive(false);
                }
            }
        }

        private ScoreFlyer CreateEntity()
        {
            ScoreFlyer scoreFlyer = Instantiate(_scoreFlyerPrefab, transform);
            scoreFlyer.name = _scoreFlyerPrefab.name + "_" + _scoreFlyers.Count;
            scoreFlyer.gameObject.SetActive(false);
            _scoreFlyers.Add(scoreFlyer);
            return scoreFlyer;
        }
    }
}
