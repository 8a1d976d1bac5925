/*
 * A panel that shows a discovered piece's name, a progress text and slider, and an image loaded
 * from a local file path. SetContent activates the panel and fills it. The image load runs on the
 * injected CoroutineService, and the sprite is swapped in only if the load succeeds.
 */
using UnityEngine;
using System.Collections;
using RENNOTIA.Town.Services;
using Zenject;
using UnityEngine.UI;
using RENNOTIA.Town.Utils;

namespace RENNOTIA.Town.UI
{
    public class DebrisDiscoveredView : MonoBehaviour
    {
        /// <summary>
        /// The two slots take progress and total, e.g. 3 and 4 show as 3/4.
        /// </summary>
        const string ProgressFormat = "进度 {0}/{1}";
        [SerializeField]
        private Image _debrisImage;
        [SerializeField]
        private Text _debrisText;
        [SerializeField]
        private Slider _progressSlider;
        [SerializeField]
        private Text _progressText;
        public Button ConfirmButton;

        CoroutineService _coroutineService;

        public DebrisDiscoveredView()
        {

        }

        [Inject]
        void Construct(CoroutineService coroutineService)
        {
            _coroutineService = coroutineService;
        }

        public void SetContent(string pieceName, string piecePath, int progress, int total)
        {
            gameObject.SetActive(true);
            _debrisText.text = pieceName;
            _progressText.text = string.Format(ProgressFormat, progress, total);
            // Example: progress 3, total 4 sets the slider to 0.75. A total of 0 or less skips the
            // division and shows the slider full.
            if (total > 0)
            {
                _progressSlider.value = (float)progress / (float)total;
            }
            else
            {
                _progressSlider.value = 1;
            }
            _coroutineService.StartCoroutine(LoadImageAsync(piecePath));
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        IEnumerator LoadImageAsync(string path)
        {
            WWW www = new WWW(SGUtils.GetFileURL(path));
            yield return www;

            // On a load error the previous sprite stays in place.
            if (string.IsNullOrEmpty(www.error))
            {
                // Load sprite successfully
                Sprite s = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                _debrisImage.overrideSprite = s;
            }
            // This runs whether or not the load succeeded.
            Resources.UnloadUnusedAssets();
        }
    }
}
