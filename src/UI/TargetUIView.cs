using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// Base of the look screen's point views: shows the point's name and its distance from the
    /// device. TargetPresenter places the view and sets the distance.
    /// </summary>
    public class TargetUIView : MonoBehaviour
    {
        /// <summary>
        /// Whole metres, e.g. 123.6 shows as "124m".
        /// </summary>
        private const string DistanceFormat = "{0:F0}m";

        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _distanceText;

        public void SetDistance(float distance)
        {
            _distanceText.text = string.Format(DistanceFormat, distance);
        }

        protected void SetName(string pointName)
        {
            _nameText.text = pointName;
        }
    }
}
