using System;
using System.IO;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// Share panel for a photo just taken: shows it, keeps it as a PNG in persistent data and
    /// offers share buttons for that file.
    /// </summary>
    public class PhotoSharePresenter : MonoBehaviour, IPhotoSharePresenter
    {
        [SerializeField] private Image _photoImage;

        [SerializeField] private Button _wechatButton;
        [SerializeField] private Button _momentButton;
        [SerializeField] private Button _weiboButton;
        [SerializeField] private Button _cancelButton;

        /// <summary>
        /// Same naming as the embroidery save: second-level resolution on a 12-hour clock, so two
        /// photos in one second overwrite the same file.
        /// </summary>
        private const string DateFormatter = "hh-mm-ss_dd-MM-yy";
        private const string FileFormatter = "Alvolio_{0}.png";

        /// <summary>
        /// Stays empty until the first photo, so a share pressed before any photo gets an empty
        /// path.
        /// </summary>
        private string _photoPath = string.Empty;

        private PhotoSignals.ShareSociality _shareSocialitySignal;

        [Inject]
        private void Construct(PhotoSignals.ShareSociality shareSocialitySignal)
        {
            _shareSocialitySignal = shareSocialitySignal;

            // Each share button sends whichever file the most recent photo wrote.
            _wechatButton.onClick.AddListener(() => _shareSocialitySignal.Fire(Defines.ShareKey.Wechat, _photoPath));
            _momentButton.onClick.AddListener(() => _shareSocialitySignal.Fire(Defines.ShareKey.Moment, _photoPath));
            _weiboButton.onClick.AddListener(() => _shareSocialitySignal.Fire(Defines.ShareKey.Weibo, _photoPath));
            _cancelButton.onClick.AddListener(Close);
        }

        public void ShowPhoto(Texture2D photo)
        {
            _photoImage.sprite = Sprite.Create(photo, new Rect(0f, 0f, photo.width, photo.height), new Vector2(0.5f, 0.5f));

            var fileName = string.Format(FileFormatter, DateTime.Now.ToString(DateFormatter));
            _photoPath = Path.Combine(Application.persistentDataPath, fileName);
            File.WriteAllBytes(_photoPath, photo.EncodeToPNG());
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
