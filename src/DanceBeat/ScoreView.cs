/*
 * Shows the running score and spawns a pooled flyer that rises 200 units over one second at
 * constant speed, then goes back to the pool when the tween completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.DanceBeat
{
    public class ScoreView : MonoBehaviour
    {
        [SerializeField] private Text _scoreNumber;
        [SerializeField] private ScorePool _scorePool;

        public void SetScore(int score)
        {
            _scoreNumber.text = score.ToString();
        }

        public void ResetScore()
        {
            _scoreNumber.text = 0.ToString();
        }
        
        public void SetScoreFlyer(Vector3 anchoredPosition, int score)
        {
            ScoreFlyer scoreFlyer = _scorePool.SpawnEntity(anchoredPosition);
            scoreFlyer.SetScore(score);
            RectTransform rectTransform = scoreFlyer.GetComponent<RectTransform>();
            
            // The target Y is read after SpawnEntity has set the position, so the rise starts from
            // the spawn point.
            rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y + 200, 1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                _scorePool.DespawnEntity(scoreFlyer);
            });
        }
    }
}
