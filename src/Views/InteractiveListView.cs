/*
 * Keeps three scrollable lists of pooled item views (games, debris and videos) in step with a list
 * of activated interactives, and shows one list at a time. UpdateActivates passes the same
 * activate list to three update methods. Each one despawns views whose id has left the list, then
 * spawns views for new ids whose manifest entry has its own interactive type, loading an image
 * from files under Application.persistentDataPath. Open and the tab buttons go through
 * SwitchToType, which toggles the three ScrollRects. Any newly spawned view sets the new-content
 * flag, which only Open clears, and clicking a game item starts the game and loads the "Game"
 * scene.
 */
using System.Collections.Generic;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Utils;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Views
{
    public class InteractiveListView : MonoBehaviour
    {
        [SerializeField]
        public ScrollRect VideoScrollRect;
        [SerializeField]
        public ScrollRect GameScroolRect;
        [SerializeField]
        public ScrollRect DebrisScrollRect;
        [SerializeField]
        public Button VideoButton;
        [SerializeField]
        public Button GameButton;
        [SerializeField]
        public Button DebrisButton;
        [SerializeField]
        public Button CloseButton;
        /// <summary>
        /// These hold the views shown in each list. Their InteractiveId is the key each update
        /// method uses to match views against activate entries, so a duplicate id in the activate
        /// list still yields only one view.
        /// </summary>
        private List<DebrisItemView> _debrisItemViews = new List<DebrisItemView>();
        private List<GameItemView> _gameItemViews = new List<GameItemView>();
        private List<VideoItemView> _videoItemViews = new List<VideoItemView>();
        /// <summary>
        /// Nothing sets this before the first Open, so it holds the enum's first member, Game, and
        /// the first Open shows the game list.
        /// </summary>
        private ShowListType _currentListType;
        private GameItemView.Pool _gameItemViewPool;
        private VideoItemView.Pool _videoItemViewPool;
        private DebrisItemView.Pool _debrisItemViewPool;
        private IManifestService _manifestService;
        private IDiscoverService _discoverService;
        private IGameService _gameService;
        private ISceneService _sceneService;
        /// <summary>
        /// Any update that spawns a view sets this, and only Open clears it, so it reports views
        /// added since the list was last opened. Removals do not set it.
        /// </summary>
        private bool _hasNewContent;
        private bool _isOpened;

        public bool HasNewContent { get { return _hasNewContent; } }
        public bool IsOpened { get { return _isOpened; } }

        /// <summary>
        /// The button listeners are wired here at injection, so the serialized buttons must already
        /// be assigned in the scene or prefab.
        /// </summary>
        [Inject]
        private void Construct(
            GameItemView.Pool gameItemViewPool,
            VideoItemView.Pool videoItemViewPool,
            DebrisItemView.Pool debrisItemViewPool,
            IManifestService manifestService,
            IDiscoverService discoverService,
            IGameService gameService,
            ISceneService sceneService)
        {
            _gameItemViewPool = gameItemViewPool;
            _videoItemViewPool = videoItemViewPool;
            _debrisItemViewPool = debrisItemViewPool;
            _manifestService = manifestService;
            _discoverService = discoverService;
            _gameService = gameService;
            _sceneService = sceneService;
            CloseButton.onClick.AddListener(Close);
            VideoButton.onClick.AddListener(HandleVideoButtonClicked);
            GameButton.onClick.AddListener(HandleGameButtonClicked);
            DebrisButton.onClick.AddListener(HandleDebrisButtonClicked);
        }

        /// <summary>
        /// The flag is cleared before showing. SwitchToType re-applies the remembered tab, so the
        /// visible ScrollRect matches _currentListType on reopen.
        /// </summary>
        public void Open()
        {
            _hasNewContent = false;
            _isOpened = true;
            SwitchToType(_currentListType);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// This only hides the panel. The spawned views and the current tab are kept for the next
        /// Open.
        /// </summary>
        public void Close()
        {
            _isOpened = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The guard skips re-toggling the ScrollRects when this tab is already shown, and the
        /// other two handlers work the same way.
        /// </summary>
        private void HandleVideoButtonClicked()
        {
            if (_currentListType != ShowListType.Video)
            {
                SwitchToType(ShowListType.Video);
            }
        }

        private void HandleDebrisButtonClicked()
        {
            if (_currentListType != ShowListType.Debris)
            {
                SwitchToType(ShowListType.Debris);
            }
        }

        private void HandleGameButtonClicked()
        {
            if (_currentListType != ShowListType.Game)
            {
                SwitchToType(ShowListType.Game);
            }
        }

        /// <summary>
        /// The tab is recorded before toggling so a later Open restores it. Each of the three cases
        /// leaves exactly one ScrollRect active.
        /// </summary>
        private void SwitchToType(ShowListType targetType)
        {
            _currentListType = targetType;
            switch (targetType)
            {
                case ShowListType.Game:
                    DebrisScrollRect.gameObject.SetActive(false);
                    VideoScrollRect.gameObject.SetActive(false);
                    GameScroolRect.gameObject.SetActive(true);
                    break;
                case ShowListType.Debris:
                    DebrisScrollRect.gameObject.SetActive(true);
                    VideoScrollRect.gameObject.SetActive(false);
                    GameScroolRect.gameObject.SetActive(false);
                    break;
                case ShowListType.Video:
                    DebrisScrollRect.gameObject.SetActive(false);
                    VideoScrollRect.gameObject.SetActive(true);
                    GameScroolRect.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// A null list leaves every view as it is. An empty list despawns every view in all three
        /// lists, since no id can be found in it.
        /// </summary>
        public void UpdateActivates(List<ActivateItem> activateItems)
        {
            if (activateItems == null)
            {
                return;
            }
            UpdateGameItems(activateItems);
            UpdateDebrisItems(activateItems);
            UpdateVideoItems(activateItems);
        }

        /// <summary>
        /// The debris view is found by InteractiveId. If none is shown, the call does nothing, and
        /// it only ever marks a view collected.
        /// </summary>
        public void UpdateCollectedDebrisState(int interactiveId)
        {
            DebrisItemView debris = _debrisItemViews.Find(x => x.InteractiveId == interactiveId);
            if (debris != null)
            {
                debris.SetCollected(true);
            }
        }

        /// <summary>
        /// Removals are gathered into a separate list first, because removing from _gameItemViews
        /// while enumerating it would throw. Example: with views for ids 1 and 2 and activates with
        /// ids 2 and 3, where 3 is a game in the manifest, view 1 is despawned, view 2 stays, and
        /// one view is spawned for 3.
        /// </summary>
        private void UpdateGameItems(List<ActivateItem> activates)
        {
            List<GameItemView> itemViewRemoveList = new List<GameItemView>();
            foreach (var itemView in _gameItemViews)
            {
                // A view is kept whenever its id is in the list; its interactive type is not
                // checked again here.
                var item = activates.Find(x => x.InteractiveId == itemView.InteractiveId);
                if (item == null)
                {
                    itemViewRemoveList.Add(itemView);
                }
            }
            foreach (var itemView in itemViewRemoveList)
            {
                _gameItemViews.Remove(itemView);
                _gameItemViewPool.Despawn(itemView);
            }
            foreach (var item in activates)
            {
                var itemView = _gameItemViews.Find(x => x.InteractiveId == item.InteractiveId);
                if (itemView != null)
                {
                    continue;
                }
                // Ids with no manifest entry, or whose entry has another type, are skipped here
                // and left to the other two update methods.
                var interactiveItem = _manifestService.InteractiveItems.Find(x => x.Id == item.InteractiveId);
                if (interactiveItem == null)
                {
                    continue;
                }
                if (interactiveItem.InteractiveType != (int)InteractiveType.Game)
                {
                    continue;
                }
                GameItemView newItemView = _gameItemViewPool.Spawn();
                newItemView.InteractiveId = interactiveItem.Id;
                newItemView.SetName(interactiveItem.Name);
                newItemView.SetListener(HandleGameItemClicked);
                // The thumbnail is matched by the item's ThumbnailId. With no match, no image is
                // loaded for the view.
                ResourceItem thumbmailResourceItem = _manifestService.ThumbnailManifest.Find(x => x.Id == interactiveItem.ThumbnailId);
                if (thumbmailResourceItem != null)
                {
                    // The path is
                    // persistentDataPath/projects/project_<ProjectId>/thumbnail/<FileName>, turned
                    // into a URL by SGUtils.GetFileURL and passed to the view's LoadImage.
                    newItemView.LoadImage(SGUtils.GetFileURL(
                        string.Format("{0}/projects/project_{1}/thumbnail/{2}",
                        Application.persistentDataPath,
                        _manifestService.ProjectId,
                        thumbmailResourceItem.FileName)));
                }
                _gameItemViews.Add(newItemView);
                // worldPositionStays is false, so the view keeps its local layout values under the
                // scroll content instead of its world position.
                newItemView.transform.SetParent(GameScroolRect.content, false);
                _hasNewContent = true;
            }
        }

        /// <summary>
        /// This is the same despawn-then-spawn pass as UpdateGameItems, for interactives of type
        /// Discover.
        /// </summary>
        private void UpdateDebrisItems(List<ActivateItem> activates)
        {
            List<DebrisItemView> itemViewRemoveList = new List<DebrisItemView>();
            foreach (var itemView in _debrisItemViews)
            {
                var item = activates.Find(x => x.InteractiveId == itemView.InteractiveId);
                if (item == null)
                {
                    itemViewRemoveList.Add(itemView);
                }
            }
            foreach (var itemView in itemViewRemoveList)
            {
                _debrisItemViews.Remove(itemView);
                _debrisItemViewPool.Despawn(itemView);
            }
            foreach (var item in activates)
            {
                var itemView = _debrisItemViews.Find(x => x.InteractiveId == item.InteractiveId);
                if (itemView != null)
                {
                    continue;
                }
                var interactiveItem = _manifestService.InteractiveItems.Find(x => x.Id == item.InteractiveId);
                if (interactiveItem == null)
                {
                    continue;
                }
                if (interactiveItem.InteractiveType != (int)InteractiveType.Discover)
                {
                    continue;
                }
                DebrisItemView newItemView = _debrisItemViewPool.Spawn();
                newItemView.InteractiveId = interactiveItem.Id;
                newItemView.SetName(interactiveItem.Name);
                newItemView.SetListener(HandleDebrisItemClicked);
                // Debris images come from a separate chain. The InteractiveImages entry for this
                // interactive gives an ImageId string, which is compared with the string form of
                // each RecognizeImageManifest Id, and the file is read from the recognize_image
                // folder.
                InteractiveImage interactiveImage = _manifestService.InteractiveImages.Find(x => x.InteractiveId == interactiveItem.Id);
                if (interactiveImage != null)
                {
                    ResourceItem thumbmailResourceItem = _manifestService.RecognizeImageManifest.Find(x => x.Id.ToString() == interactiveImage.ImageId);
                    if (thumbmailResourceItem != null)
                    {
                        newItemView.LoadImage(SGUtils.GetFileURL(
                            string.Format("{0}/projects/project_{1}/recognize_image/{2}",
                            Application.persistentDataPath,
                            _manifestService.ProjectId,
                            thumbmailResourceItem.FileName)));
                    }
                }
                // Collected state is looked up by the interactive's ResourceId, while
                // UpdateCollectedDebrisState matches views by InteractiveId.
                newItemView.SetCollected(_discoverService.IsCollected(interactiveItem.ResourceId));
                _debrisItemViews.Add(newItemView);
                newItemView.transform.SetParent(DebrisScrollRect.content, false);
                _hasNewContent = true;
            }
        }

        /// <summary>
        /// This is the same pass for Video-type interactives, using the thumbnail manifest and
        /// folder as for games.
        /// </summary>
        private void UpdateVideoItems(List<ActivateItem> activates)
        {
            List<VideoItemView> itemViewRemoveList = new List<VideoItemView>();
            foreach (var itemView in _videoItemViews)
            {
                var item = activates.Find(x => x.InteractiveId == itemView.InteractiveId);
                if (item == null)
                {
                    itemViewRemoveList.Add(itemView);
                }
            }
            foreach (var itemView in itemViewRemoveList)
            {
                _videoItemViews.Remove(itemView);
                _videoItemViewPool.Despawn(itemView);
            }
            foreach (var item in activates)
            {
                var itemView = _videoItemViews.Find(x => x.InteractiveId == item.InteractiveId);
                if (itemView != null)
                {
                    continue;
                }
                var interactiveItem = _manifestService.InteractiveItems.Find(x => x.Id == item.InteractiveId);
                if (interactiveItem == null)
                {
                    continue;
                }
                if (interactiveItem.InteractiveType != (int)InteractiveType.Video)
                {
                    continue;
                }
                VideoItemView newItemView = _videoItemViewPool.Spawn();
                newItemView.InteractiveId = interactiveItem.Id;
                newItemView.SetName(interactiveItem.Name);
                newItemView.SetListener(HandleVideoItemClicked);
                ResourceItem thumbmailResourceItem = _manifestService.ThumbnailManifest.Find(x => x.Id == interactiveItem.ThumbnailId);
                if (thumbmailResourceItem != null)
                {
                    newItemView.LoadImage(SGUtils.GetFileURL(
                        string.Format("{0}/projects/project_{1}/thumbnail/{2}",
                        Application.persistentDataPath,
                        _manifestService.ProjectId,
                        thumbmailResourceItem.FileName)));
                }
                _videoItemViews.Add(newItemView);
                newItemView.transform.SetParent(VideoScrollRect.content, false);
                _hasNewContent = true;
            }
        }

        /// <summary>
        /// The game service is told which interactive to enter before the "Game" scene load starts.
        /// </summary>
        private void HandleGameItemClicked(GameItemView itemView)
        {
            Debug.Log("LoadGame" + itemView.InteractiveId);
            _gameService.EnterGame(itemView.InteractiveId);
            _sceneService.LoadSceneAsync("Game");
        }

        private void HandleDebrisItemClicked(DebrisItemView itemView)
        {
        }

        private void HandleVideoItemClicked(VideoItemView itemView)
        {
        }

        protected enum ShowListType
        {
            Game,
            Video,
            Debris
        }
    }
}
