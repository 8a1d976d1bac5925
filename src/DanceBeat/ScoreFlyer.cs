/*
 * A pooled floating score label; the pool places it by anchored position within its parent and
 * sets the number it shows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.DanceBeat
{
    public class ScoreFlyer : MonoBehaviour
    {
        [SerializeField] private Text _socre;

        public void SetAnchoredPosition(Vector3 anchoredPosition)
        {
            transform.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
        }

        public void SetScore(int score)
        {
            _socre.text = score.ToString();
        }
    }
}
