/*
 * Writes a whole-number time value into a UI text, with no formatting or padding.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.DanceBeat
{
    public class TimeView : MonoBehaviour
    {
        [SerializeField] private Text _timeNumberText;

        public void SetTime(int timeInt)
        {
            _timeNumberText.text = timeInt.ToString();
        }
    }
}
