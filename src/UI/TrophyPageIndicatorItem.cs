/*
 * A dot in the page indicator row that shows one colour while its page is selected and another
 * otherwise; instances are made through the nested Zenject factory.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.UI
{
    public class TrophyPageIndicatorItem : MonoBehaviour
    {
        [SerializeField]
        private Image _circleImage;

        [SerializeField]
        private Color _selectedColor = Color.white;

        [SerializeField]
        private Color _unselectedColor = Color.gray;
        
        public void Selected(bool selected)
        {
            _circleImage.color = selected ? _selectedColor : _unselectedColor;
        }
        
        public class Factory : Zenject.Factory<TrophyPageIndicatorItem>
        {
        }
    }
}
