/*
 * Shows a title and a brief for one article and can open the native ImageText view for it.
 * SetContent stores the article id and type and fills the two texts. Open and Close show or hide
 * the panel together with its guide view. The detail button sends the stored article data as JSON
 * to the native service.
 */
using Newtonsoft.Json;
using RENNOTIA.Town.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Views
{
    /// <summary>
    /// 图片文本激活面板
    /// </summary>
    public class ImageTextActiveView : MonoBehaviour
    {
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private Text _briefText;
        [SerializeField]
        private Button _detailButton;
        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private TigerGuideView _tigerGuideView;

        private INativeService _nativeService;

        private ArticleData _articleData = new ArticleData();

        [Inject]
        private void Construct(INativeService nativeService)
        {
            _nativeService = nativeService;
            
            _closeButton.onClick.AddListener(Close);
            _detailButton.onClick.AddListener(OnDetailButtonClicked);
            Init();
        }

        private void Init()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Content is split on '|'. "Title|Brief" gives two parts and fills both texts, while a
        /// string with no separator or with two or more separators leaves the texts as they were.
        /// The article id and type are stored in every case.
        /// </summary>
        public void SetContent(int articleId, int articleType, string content)
        {
            _articleData.articleId = articleId;
            _articleData.articleType = articleType;
            var contents = content.Split('|');
            if (contents.Length == 2)
            {
                _titleText.text = contents[0];
                _briefText.text = contents[1];
            }
        }

        public void Open()
        {
            gameObject.SetActive(true);
            _tigerGuideView.Open();
        }

        public void Close()
        {
            _tigerGuideView.Close();
            gameObject.SetActive(false);
        }
        
        private void OnDetailButtonClicked()
        {
            _nativeService.ShowNativeView(NativeViewType.ImageText,
                JsonConvert.SerializeObject(_articleData));
        }

        /// <summary>
        /// Lets callers add their own handlers alongside the Close registered in Construct.
        /// </summary>
        public Button CloseButton => _closeButton;
    }
}
