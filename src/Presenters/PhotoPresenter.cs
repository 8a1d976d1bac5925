/*
 * Drives the AR photo screen: the user picks a trophy from a slide-out list, places its model with
 * markerless tracking, adjusts it, and captures a screenshot. Open reloads discovery and trophy
 * data, resets tracking and the model transform, builds the selector items once, and re-sorts them
 * by ownership. Picking an item loads that model's asset bundle from the project folder under
 * persistentDataPath, and shows the locate panel if nothing has been placed yet. The locate button
 * starts tracking and enters adjust mode, where Update calls UpdateAdjust each frame. Finish
 * leaves adjust mode and shows the photo panel, whose button hides the enabled canvases for one
 * frame and fires the captured texture.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Signals;
using RENNOTIA.Town.UI;
using RENNOTIA.Town.Utils;
using RENNOTIA.Town.VoidAR;
using RENNOTIA.Town.Views;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Zenject;

namespace RENNOTIA.Town.Presenters
{
    public class PhotoPresenter : MonoBehaviour, IPhotoPresenter
    {
        [SerializeField] private Button _photoButton;
        [SerializeField] private Button _homeButton;
        [SerializeField] private Button _resetButton;
        [SerializeField] private Button _locateButton;
        [SerializeField] private Button _finishButton;
        [SerializeField] private GameObject _LocatePanel;
        [SerializeField] private GameObject _AdjustPanel;
        [SerializeField] private GameObject _photoPanel;
        [SerializeField] private Button _pickerButton;
        [SerializeField] private Transform _selectorItemRoot;
        [SerializeField] private RectTransform _modelSelectorTransform;
        [SerializeField] private TrophyModelView _trophyModelView;
        
        private IManifestService _manifestService;
        private ITrophyService _trophyService;
        private IDiscoverService _discoverService;
        private INativeService _nativeService;
        private ModelSelectorItemView.Factory _modelItemFactory;
        private PhotoSignals.ScreenShot _screenShotSignal;
        private PhotoSignals.Exit _exitSignal;
        private VoidARCamera _voidArCamera;
        
        /// <summary>
        /// Starts false, so the first picker click tweens to the -710 position. The flag flips
        /// after every click.
        /// </summary>
        private bool _isPickerOpen;
        private List<ModelSelectorItemView> _modelSelectorItemViews = new List<ModelSelectorItemView>();
        /// <summary>
        /// The model instance under ModelParent. It is replaced and destroyed when another bundle
        /// finishes loading.
        /// </summary>
        private GameObject _currentModel;
        /// <summary>
        /// Set by the locate button and cleared by Reset and the reset button. While it is false,
        /// choosing a trophy hides the photo panel and shows the locate panel.
        /// </summary>
        private bool _isLocated;
        /// <summary>
        /// Mirrors the adjust panel's visibility and gates the per-frame UpdateAdjust call.
        /// </summary>
        private bool _isAdjusting;
        /// <summary>
        /// Id of the trophy whose bundle is loaded or still loading. 0 means none is claimed.
        /// </summary>
        private int _currentTrophyId;
        
        [Inject]
        private void Construct(IManifestService manifestService,
            ITrophyService trophyService,
            IDiscoverService discoverService,
            INativeService nativeService,
            ModelSelectorItemView.Factory modelItemFactory,
            PhotoSignals.ScreenShot screenShotSignal,
            PhotoSignals.Exit exitSignal,
            VoidARCamera voidArCamera)
        {
            _manifestService = manifestService;
            _trophyService = trophyService;
            _discoverService = discoverService;
            _nativeService = nativeService;
            _modelItemFactory = modelItemFactory;
            _screenShotSignal = screenShotSignal;
            _exitSignal = exitSignal;
            _voidArCamera = voidArCamera;
            
            // These handlers are attached only when injection runs Construct.
            _photoButton.onClick.AddListener(OnPhotoButtonClicked);
            _homeButton.onClick.AddListener(OnHomeButtonClicked);
            _resetButton.onClick.AddListener(OnResetButtonClicked);
            _locateButton.onClick.AddListener(OnLocateButtonClicked);
            _finishButton.onClick.AddListener(OnFinishButtonClicked);
            _pickerButton.onClick.AddListener(OnPickerButtonClicked);
        }

        public void Close()
        {
        }

        private void OnFinishButtonClicked()
        {
            ShowAdjust(false);
            ShowPhoto(true);
        }

        public void Open()
        {
            // Service data is reloaded first because SortItems reads ownership and progress from
            // it.
            _discoverService.Load();
            _trophyService.Load();
            
            Reset();
            // The selector items are built on the first Open only; later Opens re-sort them.
            if (_modelSelectorItemViews.Count == 0)
            {
                InitData();
            }
            SortItems();
        }

        /// <summary>
        /// Adjusting runs only between the locate button and the next finish, reset or Open, since
        /// each of those calls ShowAdjust(false).
        /// </summary>
        private void Update()
        {
            if (_isAdjusting)
            {
                _trophyModelView.UpdateAdjust();
            }
        }

        /// <summary>
        /// Returns to the state before placement: tracking is reset and reparented to the model
        /// view's tracker, both panels are hidden, and the model view goes back to the origin with
        /// no rotation. The photo panel and the loaded model are left as they are.
        /// </summary>
        private void Reset()
        {
            _voidArCamera.ResetMarkerlessTracking();
            _voidArCamera.SetMarkerlessParent(_trophyModelView.MarkerlessTracker);
            ShowLocate(false);
            ShowAdjust(false);
            _trophyModelView.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));
            _isLocated = false;
        }
        
        private void OnPhotoButtonClicked()
        {
            StartCoroutine(CaptureScreenShot());
        }

        private void OnHomeButtonClicked()
        {
            _exitSignal.Fire();
        }

        /// <summary>
        /// Unlike Reset, this leaves the markerless parent alone. It returns to the locate panel
        /// with the photo panel hidden, so the current model is placed again.
        /// </summary>
        private void OnResetButtonClicked()
        {
            _voidArCamera.ResetMarkerlessTracking();
            _trophyModelView.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));
            _isLocated = false;
            ShowAdjust(false);
            ShowLocate(true);
            ShowPhoto(false);
        }

        /// <summary>
        /// The model view is zeroed before tracking starts, so placement begins from the origin.
        /// </summary>
        private void OnLocateButtonClicked()
        {
            ShowLocate(false);
            _trophyModelView.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));
            _voidArCamera.StartMarkerlessTracking();
            _isLocated = true;
            ShowAdjust(true);
        }

        private void ShowAdjust(bool visible)
        {
            _isAdjusting = visible;
            _AdjustPanel.SetActive(visible);
            _trophyModelView.TrackerPlane.SetActive(visible);
        }

        /// <summary>
        /// Keeps the camera's placement indicator in step with the locate panel.
        /// </summary>
        private void ShowLocate(bool visible)
        {
            _voidArCamera.SetIndicatorVisible(visible);
            _LocatePanel.SetActive(visible);
        }
        
        private void ShowPhoto(bool visible)
        {
            _photoPanel.SetActive(visible);
        }

        /// <summary>
        /// Toggles the selector between two anchored x positions with a one-second DOTween tween,
        /// and turns the picker button 180 degrees to match.
        /// </summary>
        private void OnPickerButtonClicked()
        {
            if (_isPickerOpen)
            {
                _modelSelectorTransform.DOAnchorPosX(-56f, 1f);
                _pickerButton.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
            }
            else
            {
                _modelSelectorTransform.DOAnchorPosX(-710f, 1f);
                _pickerButton.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            }

            _isPickerOpen = !_isPickerOpen;
        }

        /// <summary>
        /// Creates one selector item per manifest trophy and hooks each to HandleTrophySelected.
        /// Each item is added before its model and thumbnail are looked up, so a trophy with a
        /// missing model or thumbnail still appears, just without an image. If Trophies is null
        /// nothing is built, and the next Open tries again because the list is still empty.
        /// </summary>
        private void InitData()
        {
            var trophies = _manifestService.Trophies;
            if (trophies == null)
            {
                return;
            };

            foreach (var trophyItem in trophies)
            {
                var modelSelectorItemView = _modelItemFactory.Create();
                _modelSelectorItemViews.Add(modelSelectorItemView);
                
                modelSelectorItemView.TrophyId = trophyItem.TrophyId;
                modelSelectorItemView.SetListener(HandleTrophySelected);

                var modelItem =
                    _manifestService.ModelManifest.Find(x => x.Id == trophyItem.ResourceId);
                if (modelItem == null) continue;
                var thumbnailItem =
                    _manifestService.ThumbnailManifest.Find(x => x.Id == modelItem.ThumbnailId);
                if (thumbnailItem == null) continue;
                // The thumbnail path under persistentDataPath goes through SGUtils.GetFileURL
                // before WWW loads it.
                var path = SGUtils.GetFileURL(
                    $"{Application.persistentDataPath}/projects/project_{_manifestService.ProjectId}/thumbnail/{thumbnailItem.FileName}");
                StartCoroutine(LoadTrophyImageAsync(modelSelectorItemView, path));
            }
        }

        /// <summary>
        /// Gives Order 0 to owned trophies, or to every trophy when the native test flag is "1",
        /// and Order 1 to the rest. It also fills in each item's progress text.
        /// </summary>
        private void SortItems()
        {
            var isTest = _nativeService.GetTestTrophy() == "1";
            
            for (var i = 0; i < _modelSelectorItemViews.Count; i++)
            {
                var trophyId = _modelSelectorItemViews[i].TrophyId;
                if (isTest || _trophyService.IsOwned(trophyId))
                {
                    _modelSelectorItemViews[i].Order = 0;
                    _modelSelectorItemViews[i].SetProgress(string.Empty);
                }
                else
                {
                    _modelSelectorItemViews[i].Order = 1;
                    // Collectable trophies show found pieces over total pieces; for example,
                    // progress 3 and a debris count of 5 give "3/5". Other unowned trophies show a
                    // fixed "0/1".
                    if (_discoverService.IsTrophyCollectable(trophyId))
                    {
                        _modelSelectorItemViews[i].SetProgress(
                            $"{_discoverService.GetTrophyProgress(trophyId)}/{_discoverService.GetTrophyDebrisCount(trophyId)}");
                    }
                    else
                    {
                        _modelSelectorItemViews[i].SetProgress("0/1");
                    }
                }
            }
            
            // OrderBy is stable, so owned items keep their manifest order ahead of unowned ones.
            var list = _modelSelectorItemViews.OrderBy(x => x.Order).ToList();

            // The views are reparented under the item root one at a time, in the sorted order.
            for (var i = 0; i < list.Count; i++)
            {
                list[i].transform.SetParent(_selectorItemRoot, false);
            }
        }

        /// <summary>
        /// Once a model has been placed, picking another trophy only swaps the model and keeps the
        /// current panels.
        /// </summary>
        private void HandleTrophySelected(ModelSelectorItemView view)
        {
            LoadModel(view.TrophyId);
            if (!_isLocated)
            {
                ShowPhoto(false);
                ShowLocate(true);
            }
        }
        
        /// <summary>
        /// Picking the trophy that is already loaded or loading is ignored. An unknown trophy or
        /// model id returns without touching _currentTrophyId, so the current model stays.
        /// </summary>
        private void LoadModel(int trophyId)
        {
            if (_currentTrophyId == trophyId)
            {
                return;
            }
            
            var trophy = _manifestService.Trophies.Find(x => x.TrophyId == trophyId);
            if (trophy == null)
            {
                return;
            }

            var modelItem = _manifestService.ModelManifest.Find(x => x.Id == trophy.ResourceId);
            if (modelItem == null)
            {
                return;
            }

            // The id is stored before the bundle finishes loading; a failed load clears it again,
            // so the same trophy can be tried once more.
            _currentTrophyId = trophyId;
            
            var path =
                $"{Application.persistentDataPath}/projects/project_{_manifestService.ProjectId}/model/{modelItem.FileName}";
            StartCoroutine(LoadBundleAsync(path, trophyId));
        }
        
        private IEnumerator LoadBundleAsync(string path, int trophyId)
        {
            var bundleRequest = AssetBundle.LoadFromFileAsync(path);
            yield return bundleRequest;

            var bundle = bundleRequest.assetBundle;
            
            if (bundle == null)
            {
                Debug.Log("Failed to load AssetBunlde");
                // The id is cleared only if no later pick has replaced it, so a newer pending load
                // keeps its claim.
                if (_currentTrophyId == trophyId)
                {
                    _currentTrophyId = 0;
                }
                yield break;
            }

            // A load overtaken by a later pick is dropped, so the model shown is the one picked last.
            if (_currentTrophyId != trophyId)
            {
                // Unload(true) also frees everything loaded from the discarded bundle.
                bundle.Unload(true);
                yield break;
            }

            var model = Instantiate(bundle.mainAsset as GameObject);
            // Unload(false) releases the bundle but keeps the instantiated model and the assets it
            // uses.
            bundle.Unload(false);

            if (_currentModel != null)
            {
                // Destroy is deferred to the end of the frame, so the old model is detached first
                // and ModelParent holds only the new one.
                _currentModel.transform.SetParent(null);
                Destroy(_currentModel);
            }

            _currentModel = model;
            // Frees assets that are no longer referenced, such as those used only by the destroyed
            // model.
            Resources.UnloadUnusedAssets();
            
            // Because worldPositionStays is false, the model keeps its local transform relative to
            // ModelParent.
            _currentModel.transform.SetParent(_trophyModelView.ModelParent, false);
        }
        
        /// <summary>
        /// On error the item keeps its current image. The request is disposed in both cases.
        /// </summary>
        private IEnumerator LoadTrophyImageAsync(ModelSelectorItemView view, string path)
        {
            var payload = new WWW(path);
            yield return payload;

            if (string.IsNullOrEmpty(payload.error))
            {
                view.SetImage(payload.texture);
            }
            payload.Dispose();
        }

        private IEnumerator CaptureScreenShot()
        {
            // Only canvases that were enabled are turned off and remembered, so canvases that were
            // already hidden stay hidden afterwards.
            var canvasList = FindObjectsOfType<Canvas>();
            var changedList = new List<Canvas>();
            
            for (var i = 0; i < canvasList.Length; i++)
            {
                if (canvasList[i].enabled)
                {
                    canvasList[i].enabled = false;
                    changedList.Add(canvasList[i]);
                }
            }
            
            // Waiting for the end of the frame lets the scene render without UI before the pixels
            // are read.
            yield return new WaitForEndOfFrame();
            
            // A full-screen RGB24 texture without mipmaps; a 1080x1920 screen gives a 1080 by 1920
            // texture. Apply uploads the pixels that were read.
            var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();

            foreach (var canvas in changedList)
            {
                canvas.enabled = true;
            }

            // The texture goes to the signal's subscribers, and this class keeps no reference to
            // it.
            _screenShotSignal.Fire(texture);
        }
    }
}
