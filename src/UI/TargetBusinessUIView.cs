using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RENNOTIA.Town.Services;
using static RENNOTIA.Town.Signals.LookSignals;

namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// A shop, restaurant, hotel or bar: its icon, name, stars and distance. A tap opens its detail
    /// through OpenTargetDetail with the point id.
    /// </summary>
    public class TargetBusinessUIView : TargetUIView
    {
        [SerializeField]
        private RawImage _iconImage;
        [SerializeField]
        private Text _starText;
        [SerializeField]
        private Button _detailButton;

        private OpenTargetDetail _openTargetDetailSignal;
        private int _pointId;

        [Inject]
        private void Construct(OpenTargetDetail openTargetDetailSignal)
        {
            _openTargetDetailSignal = openTargetDetailSignal;
            _detailButton.onClick.AddListener(FireOpenTargetDetail);
        }

        /// <summary>
        /// One star character a rating point, e.g. 3 shows "★★★".
        /// </summary>
        public void SetData(BusinessPoint point, Texture icon)
        {
            _pointId = point.PointId;
            SetName(point.Name);
            _iconImage.texture = icon;
            _starText.text = new string('★', point.Star);
        }

        private void FireOpenTargetDetail()
        {
            _openTargetDetailSignal.Fire(_pointId.ToString());
        }

        public class Factory : Factory<TargetBusinessUIView>
        {
        }
    }
}
