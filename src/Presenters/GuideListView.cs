/*
 * Runs a panel that lists unlocked interactive entries in three sections (game, Debris and video)
 * and lets the player act on one selected entry. UpdateActivates matches the pooled item views of
 * each section against a list of active ids and the manifest. Open and Close show or hide the
 * panel and clear the selection. A click on an entry stores it in _currentSelected, and the detail
 * and play buttons read that field. Those two buttons are shown only while an entry is selected.
 */
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Views;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Presenters
{
    /// <summary>
    /// 游戏，巅峰时刻，精彩视频列表
    /// </summary>
    public class GuideListView : MonoBehaviour
    {
        /// <summary>
        /// Play button label while a game entry is selected; the second text is used for Debris and
        /// video entries.
        /// </summary>
        private const string GamePlayText = "开始游戏";
        private const string OtherPlayText = "开始探索";
        
        /// <summary>
        /// Opened and closed together with this panel.
        /// </summary>
        [SerializeField]
        private TigerGuideView _tigerGuideView;
        public Text IntroduceText;
        public GameObject GameListView;
        public GameObject DebrisListView;
        public GameObject VideoListView;
        public Transform GameListRoot;
        public Transform DebrisListRoot;
        public Transform VideoListRoot;
        public Button CloseButton;
        public Button DetailButton;
        public Button PlayButton;
        public Text PlayText;

        private IManifestService _manifestService;
        private INativeService _nativeService;
        private IGameService _gameService;
        private ISceneService _sceneService;
        /// <summary>
        /// One pool supplies item views for all three sections; only the three update methods spawn
        /// or despawn views.
        /// </summary>
        private InteractiveItemView.Pool _interactiveItemViewPool;
        /// <summary>
        /// Each list mirrors the views under its matching root and holds at most one view per
        /// interactive id.
        /// </summary>
        private List<InteractiveItemView> _gameItemViews = new List<InteractiveItemView>();
        private List<InteractiveItemView> _debrisItemViews = new List<InteractiveItemView>();
        private List<InteractiveItemView> _videoItemViews = new List<InteractiveItemView>();
        /// <summary>
        /// The single selected entry across all three sections, or null; the detail and play
        /// actions read it.
        /// </summary>
        private InteractiveItemView _currentSelected;
        /// <summary>
        /// Set when an update spawns at least one view and cleared only by Open, so it tells
        /// whether entries appeared since the panel was last opened.
        /// </summary>
        private bool _hasNewContent;
        private bool _isOpened;

        /// <summary>
        /// One instance is reused for every detail request; both fields are overwritten before each
        /// serialization.
        /// </summary>
        private ArticleData _articleData = new ArticleData();
        
        /// <summary>
        /// Zenject calls this after injection, so the button listeners are registered once and the
        /// panel starts hidden until Open.
        /// </summary>
        [Inject]
        private void Construct(
            IManifestService manifestService,
            INativeService nativeService,
            IGameService gameService,
            ISceneService sceneService,
            InteractiveItemView.Pool interactiveItemViewPool)
        {
            _manifestService = manifestService;
            _nativeService = nativeService;
            _gameService = gameService;
            _sceneService = sceneService;
            _interactiveItemViewPool = interactiveItemViewPool;

            CloseButton.onClick.AddListener(Close);
            DetailButton.onClick.AddListener(OnDetailButtonClicked);
            PlayButton.onClick.AddListener(OnPlayButtonClicked);
            Init();
        }

        public bool HasNewContent => _hasNewContent;

        public bool IsOpened => _isOpened;

        private void Init()
        {
            gameObject.SetActive(false);
        }

        public void Open()
        {
            // Opening marks new entries as seen and drops any earlier selection, so the detail and
            // play buttons start hidden.
            _hasNewContent = false;
            _isOpened = true;
            gameObject.SetActive(true);
            DeselectCurrentItem();
            _tigerGuideView.Open();
        }

        public void Close()
        {
            // Deselecting here means no entry is still highlighted when the panel is next opened.
            _tigerGuideView.Close();
            DeselectCurrentItem();
            _isOpened = false;
            gameObject.SetActive(false);
        }

        private void OnDetailButtonClicked()
        {
            // With nothing selected, the click does nothing.
            if (_currentSelected != null)
            {
                // The selected entry's id and type are copied into the shared ArticleData, which
                // is sent as JSON to the native ImageText view.
                _articleData.articleId = _currentSelected.InteractiveId;
                _articleData.articleType = _currentSelected.InteractiveType;
                _nativeService.ShowNativeView(NativeViewType.ImageText,
                    JsonConvert.SerializeObject(_articleData));
            }
        }

        private void OnPlayButtonClicked()
        {
            if (_currentSelected != null)
            {
                // Only type 1 starts a game, matching the only type UpdateGameItems lists; every
                // other type closes the panel as its close button does, which restarts the tracker.
                switch (_currentSelected.InteractiveType)
                {
                    case (int)InteractiveType.Game:
                        // 游戏
                        _gameService.EnterGame(_currentSelected.InteractiveId);
                        _sceneService.LoadSceneAsync("Game");
                        break;
                    default:
                        // 其他
                        CloseButton.onClick.Invoke();
                        break;
                }
            }
        }
        
        /// <summary>
        /// Works with no selection as well, and it always hides the detail and play buttons.
        /// </summary>
        private void DeselectCurrentItem()
        {
            if (_currentSelected != null)
            {
                _currentSelected.OnDeselect();
            }

            _currentSelected = null;

            HideItemButton();
        }
        
        /// <summary>
        /// Expects a non-null view; every caller deselects first, so only one entry is highlighted
        /// at a time.
        /// </summary>
        private void OnItemSelected(InteractiveItemView itemView)
        {
            _currentSelected = itemView;
            _currentSelected.OnSelected();
        }
        
        /// <summary>
        /// Clicking the entry that is already selected deselects it and selects it again, so it
        /// stays selected.
        /// </summary>
        private void HandleGameItemClicked(InteractiveItemView itemView)
        {
            DeselectCurrentItem();
            OnItemSelected(itemView);
            ShowItemButton(GamePlayText);
        }

        private void HideItemButton()
        {
            DetailButton.gameObject.SetActive(false);
            PlayButton.gameObject.SetActive(false);
        }

        private void ShowItemButton(string playText)
        {
            DetailButton.gameObject.SetActive(true);
            PlayButton.gameObject.SetActive(true);
            PlayText.text = playText;
        }

        /// <summary>
        /// Same steps as the game handler; only the play label differs.
        /// </summary>
        private void HandleDebrisItemClicked(InteractiveItemView itemView)
        {
            DeselectCurrentItem();
            OnItemSelected(itemView);
            ShowItemButton(OtherPlayText);
        }

        private void HandleVideoItemClicked(InteractiveItemView itemView)
        {
            DeselectCurrentItem();
            OnItemSelected(itemView);
            ShowItemButton(OtherPlayText);
        }
        
        /// <summary>
        /// All three passes read the same list. Each pass keeps only ids whose manifest type
        /// matches its section, so an id lands in at most one section. An empty list despawns every
        /// view and hides all three sections.
        /// </summary>
        public void UpdateActivates(List<ActivateItem> activates)
        {
            UpdateGameItems(activates);
            UpdateDebrisItems(activates);
            UpdateVideoItems(activates);
        }
        
        /// <summary>
        /// Stale views are first collected and then removed in a second loop, because removing them
        /// inside the foreach over _gameItemViews would throw. Example: there are views for ids 3
        /// and 5, and activates holds 5 and 7, where 7 is a Game item in the manifest. Id 3 is
        /// despawned, 5 is kept, and 7 gets a new view under GameListRoot.
        /// </summary>
        private void UpdateGameItems(List<ActivateItem> activates)
        {
            var deleteList = new List<InteractiveItemView>();
            foreach (var itemView in _gameItemViews)
            {
                var activateItem = activates.Find(x => x.InteractiveId == itemView.InteractiveId);
                if (activateItem == null)
                {
                    deleteList.Add(itemView);
                }
            }

            foreach (var itemView in deleteList)
            {
                // A selected view is deselected before it returns to the pool, so _currentSelected
                // never points at a despawned view and the buttons are hidden.
                if (_currentSelected == itemView)
                {
                    DeselectCurrentItem();
                }
                _gameItemViews.Remove(itemView);
                _interactiveItemViewPool.Despawn(itemView);
            }

            foreach (var activateItem in activates)
            {
                // Ids already shown are skipped. A duplicate id in activates is also skipped,
                // because its first view was already added to the list.
                if (_gameItemViews.Find(x => x.InteractiveId == activateItem.InteractiveId) != null)
                {
                    continue;
                }

                // Ids missing from the manifest or of another type are skipped and get no view.
                var interactiveItem = _manifestService.InteractiveItems.Find(x => x.Id == activateItem.InteractiveId);
                if (interactiveItem == null)
                {
                    continue;
                }

                if (interactiveItem.InteractiveType != (int)InteractiveType.Game)
                {
                    continue;
                }

                var newItemView = _interactiveItemViewPool.Spawn();
                newItemView.SetInfo(interactiveItem.Id, interactiveItem.InteractiveType, interactiveItem.Name);
                // SetListener replaces whatever listener a pooled view had before, so a reused
                // view reports only to this section's handler.
                newItemView.SetListener(HandleGameItemClicked);
                
                _gameItemViews.Add(newItemView);
                // Passing false keeps the view's local layout values instead of its world position
                // under the new parent.
                newItemView.transform.SetParent(GameListRoot, false);
                _hasNewContent = true;
            }
            // A section is shown only while it holds at least one view.
            GameListView.SetActive(_gameItemViews.Count > 0);
        }
        
        /// <summary>
        /// Same matching as UpdateGameItems, for Discover items under DebrisListRoot.
        /// </summary>
        private void UpdateDebrisItems(List<ActivateItem> activates)
        {
            var deleteList = new List<InteractiveItemView>();
            foreach (var itemView in _debrisItemViews)
            {
                var activateItem = activates.Find(x => x.InteractiveId == itemView.InteractiveId);
                if (activateItem == null)
                {
                    deleteList.Add(itemView);
                }
            }

            foreach (var itemView in deleteList)
            {
                if (_currentSelected == itemView)
                {
                    DeselectCurrentItem();
                }
                _debrisItemViews.Remove(itemView);
                _interactiveItemViewPool.Despawn(itemView);
            }

            foreach (var activateItem in activates)
            {
                if (_debrisItemViews.Find(x => x.InteractiveId == activateItem.InteractiveId) != null)
                {
                    continue;
                }

                var interactiveItem = _manifestService.InteractiveItems.Find(x => x.Id == activateItem.InteractiveId);
                if (interactiveItem == null)
                {
                    continue;
                }

                if (interactiveItem.InteractiveType != (int)InteractiveType.Discover)
                {
                    continue;
                }

                var newItemView = _interactiveItemViewPool.Spawn();
                newItemView.SetInfo(interactiveItem.Id, interactiveItem.InteractiveType, interactiveItem.Name);
                newItemView.SetListener(HandleDebrisItemClicked);
                var image = _manifestService.InteractiveImages.Find(x => x.InteractiveId == interactiveItem.Id);
                _debrisItemViews.Add(newItemView);
                newItemView.transform.SetParent(DebrisListRoot, false);
                _hasNewContent = true;
            }
            DebrisListView.SetActive(_debrisItemViews.Count > 0);
        }
        
        /// <summary>
        /// Same matching as UpdateGameItems, for Video items under VideoListRoot.
        /// </summary>
        private void UpdateVideoItems(List<ActivateItem> activates)
        {
            var deleteList = new List<InteractiveItemView>();
            foreach (var itemView in _videoItemViews)
            {
                var activateItem = activates.Find(x => x.InteractiveId == itemView.InteractiveId);
                if (activateItem == null)
                {
                    deleteList.Add(itemView);
                }
            }

            foreach (var itemView in deleteList)
            {
                if (_currentSelected == itemView)
                {
                    DeselectCurrentItem();
                }
                _videoItemViews.Remove(itemView);
                _interactiveItemViewPool.Despawn(itemView);
            }

            foreach (var activateItem in activates)
            {
                if (_videoItemViews.Find(x => x.InteractiveId == activateItem.InteractiveId) != null)
                {
                    continue;
                }

                var interactiveItem = _manifestService.InteractiveItems.Find(x => x.Id == activateItem.InteractiveId);
                if (interactiveItem == null)
                {
                    continue;
                }

                if (interactiveItem.InteractiveType != (int)InteractiveType.Video)
                {
                    continue;
                }

                var newItemView = _interactiveItemViewPool.Spawn();
                newItemView.SetInfo(interactiveItem.Id, interactiveItem.InteractiveType, interactiveItem.Name);
                newItemView.SetListener(HandleVideoItemClicked);
                
                _videoItemViews.Add(newItemView);
                newItemView.transform.SetParent(VideoListRoot, false);
                _hasNewContent = true;
            }
            VideoListView.SetActive(_videoItemViews.Count > 0);
        }
    }
}
