/*
 * Handles image targets that Vuforia reports on the scan screen. Each found image is first
 * reported to the native side as a recognition event. It is then mapped through the manifest from
 * image to interactive item, and acted on only if that item is in the active list, which a loop
 * started by Open refreshes from the native service every ten seconds. Video items play on the
 * target's transform and stop when the target is lost, debris items are recorded and shown in a
 * discovery dialog, and image-text items open a detail view. Each dialog or list stops the tracker
 * and scan effect while it is open, and its close handler starts them again.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using RENNOTIA.Town.Effects;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Signals;
using RENNOTIA.Town.UI;
using RENNOTIA.Town.Vuforia;
using RENNOTIA.Town.Views;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Presenters
{
    public class ScanPresenter : MonoBehaviour, IScanPresenter
    {
        private const string DebrisFormatter = "{0}碎片*1";
        private const string TrophyFormatter = "{0}战利品*1";
        private const float RefreshInterval = 10f;
        
        /// <summary>
        /// InteractiveType values that HandleTrackableFound acts on. Any other type is ignored.
        /// </summary>
        private const int VideoType = 2;
        private const int DebrisType = 6;
        private const int ImageTextType = 7;
        
        [SerializeField] private Button _exitButton;
        [SerializeField] private Button _indicatorButton;
        [SerializeField] private Image _contentImage;
        [SerializeField] private Button _lightButton;
        [SerializeField] private DebrisDiscoveredView _discoveredView;
        [SerializeField] private ScanImageEffect _scanImageEffect;
        [SerializeField] private GuideListView _guideListView;
        [SerializeField] private ImageTextActiveView _imageTextActiveView;
        
        private ScanSignals.Exit _exitSignal;
        private ScanSignals.StartTracker _startTrackerSignal;
        private ScanSignals.StopTracker _stopTrackerSignal;
        private ScanSignals.ToggleLight _toggleLightSignal;
        private IManifestService _manifestService;
        private IDiscoverService _discoverService;
        private ITrophyService _trophyService;
        private INativeService _nativeService;
        private IVideoPresenter _videoPresenter;
        
        /// <summary>
        /// Null until a poll yields a list. While it is null, found targets only raise the
        /// recognition event.
        /// </summary>
        private List<ActivateItem> _activateItems;
        private ArticleData _artcileData = new ArticleData();
        /// <summary>
        /// One instance is reused, with dataTargetName overwritten for each recognition event.
        /// </summary>
        private UserEventData _userEventData = new UserEventData();

        [Inject]
        private void Construct(IManifestService manifestService,
            IDiscoverService discoverService,
            ITrophyService trophyService,
            INativeService nativeService,
            IVideoPresenter videoPresenter,
            ScanSignals.Exit exitSignal, 
            ScanSignals.StartTracker startTrackerSignal,
            ScanSignals.StopTracker stopTrackerSignal,
            ScanSignals.ToggleLight toggleLightSignal)
        {
            _exitSignal = exitSignal;
            _startTrackerSignal = startTrackerSignal;
            _stopTrackerSignal = stopTrackerSignal;
            _toggleLightSignal = toggleLightSignal;
            _manifestService = manifestService;
            _discoverService = discoverService;
            _trophyService = trophyService;
            _nativeService = nativeService;
            _videoPresenter = videoPresenter;

            _exitButton.onClick.AddListener(OnExitClicked);
            _lightButton.onClick.AddListener(HandleLightToggle);

            // Each overlay's close handler restarts the tracker that opening the overlay paused.
            _discoveredView.ConfirmButton.onClick.AddListener(HandleDiscoveredViewClose);
            _indicatorButton.onClick.AddListener(OnIndicatorButtonClicked);
            _guideListView.CloseButton.onClick.AddListener(HandleGuideListClose);
            _imageTextActiveView.CloseButton.onClick.AddListener(HandleImageActiveViewClose);
        }

        private void HandleDiscoveredViewClose()
        {
            _discoveredView.Close();
            StartTracker();
        }

        private void HandleGuideListClose()
        {
            StartTracker();
        }

        private void HandleImageActiveViewClose()
        {
            StartTracker();
        }

        private void OpenImageTextActiveView(InteractiveItem targetItem)
        {
            StopTracker();
            _imageTextActiveView.SetContent(targetItem.Id, targetItem.InteractiveType, targetItem.Name);
            _imageTextActiveView.Open();
        }
        
        private void HandleLightToggle()
        {
            _toggleLightSignal.Fire();
        }
        
        /// <summary>
        /// Plays the manifest video on the target's transform and turns the scan effect off while
        /// it runs. An unknown id is logged and leaves the effect on, and any exception is logged
        /// by its message only.
        /// </summary>
        private void ShowVideo(Transform parent, int resourceId)
        {
            try
            {
                var videoItem = _manifestService.VideoManifest.Find(x => x.Id == resourceId);
                if (videoItem == null)
                {
                    Debug.Log("Video not found :" + resourceId);
                    return;
                }
                
                var path =
                    $"{Application.persistentDataPath}/projects/project_{_manifestService.ProjectId}/video/{videoItem.FileName}";
                _videoPresenter.Play(path, parent);
                _scanImageEffect.enabled = false;
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        /// <summary>
        /// Called for every lost video target, even one whose video never started, and it always
        /// re-enables the scan effect.
        /// </summary>
        private void HideVideo()
        {
            _videoPresenter.Stop();
            _scanImageEffect.enabled = true;
        }

        private void DiscoverNewPiece(int debrisId)
        {
            // Discover debris
            _discoverService.AddDebris(debrisId);

            // Try add trophy
            var trophyId = _discoverService.GetTargetTrophy(debrisId);
            // A target trophy id of 0 means the debris belongs to no trophy. The piece stays
            // recorded, but no dialog is shown.
            if (trophyId == 0)
            {
                Debug.Log("TrophyId is 0");
                return;
            }

            var isTargetCompleted = _discoverService.IsCompleted(debrisId);  // 是否碎片进度已满
            if (isTargetCompleted)  // 若碎片进度满了，把战利品增加上去
            {
                _trophyService.AddTrophy(trophyId);
            }
            
            // 到这里为止，碎片已被收集到本地数据中，战利品也可能已增加到本地数据
            
            // Set UI content
            var trophyItem = _manifestService.Trophies.Find(x => x.TrophyId == trophyId);  // 获取碎片对应的战利品所有信息
            if (trophyItem == null)
            {
                Debug.Log("TrophyItem is null");
                return;
            }

            var modelItem = _manifestService.ModelManifest.Find(x => x.Id == trophyItem.ResourceId);  // 通过战利品的模型ResourceId，
                                                                                                      // 反向获取对应模型所有的信息
            if (modelItem == null)
            {
                Debug.Log("ModelItem is null");
                return;
            }
            
            var targetName = trophyItem.TrophyName;
            var thumbnailId = modelItem.ThumbnailId;
            var thumbnailItem = _manifestService.ThumbnailManifest.Find(x => x.Id == thumbnailId);
            if (thumbnailItem == null)
            {
                Debug.Log("ThumbnailItem is null");
                return;
            }

            var path =
                $"{Application.persistentDataPath}/projects/project_{_manifestService.ProjectId}/thumbnail/{thumbnailItem.FileName}";
            // The dialog shows progress after this piece, for example 3 of 5, read back from the
            // discovery service.
            _discoveredView.SetContent(targetName, path, _discoverService.GetTrophyProgress(trophyId),
                _discoverService.GetTrophyDebrisCount(trophyId)
            );
            OpenDebrisView();
        }

        private void OpenDebrisView()
        {
            StopTracker();
            _discoveredView.Open();
        }
        
        /// <summary>
        /// Stops the polling loop started by Open. Each Open starts another loop, and only Close
        /// stops them.
        /// </summary>
        public void Close()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Closes every overlay and hides the indicator image before polling starts. The first poll
        /// runs at once.
        /// </summary>
        public void Open()
        {
            _discoveredView.Close();
            _discoverService.Load();
            _trophyService.Load();
            
            _guideListView.Close();
            _imageTextActiveView.Close();
            SetContentVisible(false);
            StartCoroutine(UpdateActivates());
        }

        private void StartTracker()
        {
            _startTrackerSignal.Fire();
            _scanImageEffect.enabled = true;
        }
        
        /// <summary>
        /// Shared by every overlay that opens, so targets are not detected while one is shown.
        /// </summary>
        private void StopTracker()
        {
            _scanImageEffect.enabled = false;
            _stopTrackerSignal.Fire();
        }
        
        private void OnExitClicked()
        {
            _exitSignal.Fire();
        }

        public void HandleTrackableFound(global::Vuforia.TrackableBehaviour target)
        {
            var imageId = target.TrackableName;
            Debug.Log("Image Find:" + imageId);
            // Raised before any check, so every recognized image is reported even when nothing in
            // the manifest or active list matches.
            RaiseImageRecognitionEvent(imageId);
            
            if (_activateItems == null)
            {
                return;
            }
            
            var imageItem = _manifestService.InteractiveImages.Find(x => x.ImageId == imageId);
            
            if (imageItem == null)
            {
                return;
            }
            
            var targetItem = _manifestService.InteractiveItems.Find(x => x.Id == imageItem.InteractiveId);
            
            if (targetItem == null)
            {
                return;
            }
            
            Debug.Log("InteractiveItem:[" + targetItem.Id + "]" + targetItem.InteractiveType);
            
            // Only interactive items in the latest active list react; the rest are ignored.
            var activateItem = _activateItems.Find(x => x.InteractiveId == targetItem.Id);
            
            if (activateItem == null)
            {
                return;
            }
            
            switch (targetItem.InteractiveType)
            {
                // Video           
                case VideoType:
                    ShowVideo(target.transform, targetItem.ResourceId);
                    break;
                
                // Debris
                case DebrisType:
                    // Debris that is already collected is skipped, so scanning the same image
                    // again does not add it twice.
                    if (!_discoverService.IsCollected(targetItem.ResourceId))
                    {
                        DiscoverNewPiece(targetItem.ResourceId);
                    }
                    break;
                
                // Image text
                case ImageTextType:
                    OpenImageTextActiveView(targetItem);
                    break;
                    
                default:
                    break;
            }
        }

        /// <summary>
        /// The active list is not consulted here, so losing any video-type target hides the video.
        /// </summary>
        public void HandleTrackableLost(global::Vuforia.TrackableBehaviour target)
        {
            var imageId = target.TrackableName;
            Debug.Log("Image Lost:" + imageId);
            
            var imageItem = _manifestService.InteractiveImages.Find(x => x.ImageId == imageId);

            if (imageItem == null)
            {
                return;
            }
            
            var targetItem = _manifestService.InteractiveItems.Find(x => x.Id == imageItem.InteractiveId);
            
            if (targetItem == null)
            {
                return;
            }

            switch (targetItem.InteractiveType)
            {
                case VideoType:
                    HideVideo();
                    break;
            }
            
            
        }

        private void OnIndicatorButtonClicked()
        {
            OpenListView();
        }

        private void SetContentVisible(bool visible)
        {
            _contentImage.gameObject.SetActive(visible);
        }

        private void OpenListView()
        {
            StopTracker();
            _guideListView.Open();
            // The indicator is recomputed after Open, using the list's HasNewContent and IsOpened
            // state at that point.
            SetContentVisible(_guideListView.HasNewContent && !_guideListView.IsOpened);
        }

        private void RaiseImageRecognitionEvent(string key)
        {
            _userEventData.dataTargetName = key;
            _nativeService.RaiseUserEvent(UserEventType.ImageRecognition,
                JsonConvert.SerializeObject(_userEventData));
        }
        
        /// <summary>
        /// Polls until Close. Each round replaces _activateItems with the deserialized list, so a
        /// round that yields null clears it and found targets do nothing until a later round
        /// succeeds. The guide list and indicator are updated only for non-null results.
        /// </summary>
        private IEnumerator UpdateActivates()
        {
            while (true)
            {
                var activateItemJson = _nativeService.GetWorkingActivate();
                
                _activateItems = JsonConvert.DeserializeObject<List<ActivateItem>>(activateItemJson);
                
                if (_activateItems != null)
                {
                    _guideListView.UpdateActivates(_activateItems);
                    SetContentVisible(_guideListView.HasNewContent && !_guideListView.IsOpened);
                }
                
                yield return new WaitForSeconds(RefreshInterval);
            }
        }
    }
}
