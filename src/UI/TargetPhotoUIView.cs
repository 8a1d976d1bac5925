using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Utils;

namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// A photo of a photo wall: its name, the photo over its back texture and the distance.
    /// </summary>
    public class TargetPhotoUIView : TargetUIView
    {
        [SerializeField]
        private RawImage _backImage;
        [SerializeField]
        private Image _photoImage;

        private CoroutineService _coroutineService;

        [Inject]
        private void Construct(CoroutineService coroutineService)
        {
            _coroutineService = coroutineService;
        }

        /// <summary>
        /// The photo is downloaded from PhotoPath, a URL; until it arrives, or if it fails (only
        /// logged), the back texture shows alone.
        /// </summary>
        public void SetData(PhotoPoint point, Texture backTexture)
        {
            SetName(point.Name);
            _backImage.texture = backTexture;
            SGUtils.SetImage(_coroutineService, _photoImage, point.PhotoPath);
        }

        public class Factory : Factory<TargetPhotoUIView>
        {
        }
    }
}
