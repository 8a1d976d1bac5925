/*
 * Runs the trophy screen: a paged picker of trophy thumbnails, AR placement of the chosen trophy's
 * model, screenshots, and signals that leave for the map or the scan screen. The picker's pages,
 * indicators and items are built once, the first time the picker is shown; each later showing
 * re-sorts owned trophies ahead of the rest. Picking a trophy loads its model from an asset bundle
 * on disk through CoroutineService and parents it under TrophyModelView.ModelParent.
 * _currentTrophyId marks the model being shown or loading, so stale loads are dropped. The locate
 * button starts markerless tracking with the model view as its parent, and Reset, called by both
 * Open and Close, undoes that placement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HedgehogTeam.EasyTouch;
using Picker;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Signals;
using RENNOTIA.Town.Utils;
using RENNOTIA.Town.VoidAR;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace RENNOTIA.Town.UI
{
    public class TrophyPresenter : MonoBehaviour, ITrophyPresenter
    {
        /// <summary>
        /// Number of trophies per picker page; InitData uses it to count pages and SortItems to
        /// fill them.
        /// </summary>
        private const int PageCapacity = 8;
        
        [SerializeField]
        private Transform _indicatorParent;
        
        [SerializeField]
        private PickerScrollRect _pickerScrollRect;
        
        [SerializeField]
        private GameObject _pickerRoot;
        
        [SerializeField]
        private Button _pickerButton;
        
        [SerializeField]
        private Button _homeButton;

        [SerializeField]
        private Button _scanButton;

        [SerializeField]
        private Button _photoButton;

        [SerializeField]
        private Button _locateButton;

        [SerializeField]
        private Button _resetButton;

        [SerializeField]
        private Image _selectedImage;
        
        /// <summary>
        /// Page pickers and page indicators are created in the same loop, so index i in one list
        /// matches index i in the other.
        /// </summary>
        private List<TrophyPagePickerItem> _pagePickers = new List<TrophyPagePickerItem>();

        private List<TrophyPageIndicatorItem> _pageIndicators = new List<TrophyPageIndicatorItem>();

        /// <summary>
        /// Trophy items stay in manifest order here; SortItems sorts a copy.
        /// </summary>
        private List<TrophyItemView> _trophyItems = new List<TrophyItemView>();

        private CoroutineService _coroutingService;
        
        private TrophyPageIndicatorItem.Factory _indicatorItemFactory;
        
        private TrophyPagePickerItem.Factory _pickerItemFactory;

        private TrophyItemView.Factory _trophyItemFactory;

        private IManifestService _manifestService;

        private ITrophyService _trophyService;

        private IDiscoverService _discoverService;

        private TrophySignals.ScreenShot _screenShotSignal;

        private TrophySignals.TrophyToMap _trophyToMapSignal;
        
        private TrophySignals.TrophyToScan _trophyToScanSignal;

        private TrophyModelView _trophyModelView;

        private VoidARCamera _voidArCamera;

        /// <summary>
        /// Set after InitData's first run, so pages and items are never built twice.
        /// </summary>
        private bool _isInited;

        private bool _isPickerVisible;

        /// <summary>
        /// -1 means no page indicator has been lit yet.
        /// </summary>
        private int _selectedPageIndex = -1;

        /// <summary>
        /// 0 means no model is shown or loading.
        /// </summary>
        private int _currentTrophyId = 0;

        /// <summary>
        /// True once the locate button has placed the model view; while true, picking another
        /// trophy does not bring the locate button back.
        /// </summary>
        private bool _isLocated = false;

        private GameObject _currentModel = null;

        [Inject]
        private void Construct(CoroutineService coroutingService,
            TrophyPageIndicatorItem.Factory indicatorItemFactory,
            TrophyPagePickerItem.Factory pickerItemFactory,
            TrophyItemView.Factory trophyItemFactory,
            IManifestService  manifestService,
            ITrophyService trophyService,
            IDiscoverService discoverService,
            TrophySignals.ScreenShot screenShotSignal,
            TrophySignals.TrophyToMap trophyToMapSignal,
            TrophySignals.TrophyToScan trophyToScanSignal,
            TrophyModelView trophyModelView,
            VoidARCamera voidArCamera)
        {
            _coroutingService = coroutingService;
            _indicatorItemFactory = indicatorItemFactory;
            _pickerItemFactory = pickerItemFactory;
            _trophyItemFactory = trophyItemFactory;
            
            _manifestService = manifestService;
            _trophyService = trophyService;
            _discoverService = discoverService;
            _screenShotSignal = screenShotSignal;
            _trophyToMapSignal = trophyToMapSignal;
            _trophyToScanSignal = trophyToScanSignal;
            _trophyModelView = trophyModelView;
            _voidArCamera = voidArCamera;
            
            // Listeners are added once, at injection, and never removed.
            _pickerButton.onClick.AddListener(HandlePickerButton);
            _homeButton.onClick.AddListener(HandleHomeButton);
            _scanButton.onClick.AddListener(HandleScanButton);
            _photoButton.onClick.AddListener(HandlePhotoButton);
            _locateButton.onClick.AddListener(HandleLocateButton);
            _resetButton.onClick.AddListener(HandleResetButtom);
        }

        public void Open()
        {
            // Reset runs before activation, so the screen opens with the picker closed, no
            // tracking, and the model view hidden.
            Reset();
            gameObject.SetActive(true);
        }

        public void Close()
        {
            if (_currentModel != null)
            {
                _currentModel.transform.SetParent(null);
                Destroy(_currentModel);
                _currentModel = null;
            }
            // Cleared even with no model yet, so a load still running is dropped when it ends.
            _currentTrophyId = 0;
            
            Reset();
            gameObject.SetActive(false);
        }
        
        private void HandleHomeButton()
        {
            _trophyToMapSignal.Fire();
        }
        
        private void HandlePickerButton()
        {
            ShowPicker(!_isPickerVisible);
        }

        /// <summary>
        /// Showing builds the data on first use and re-sorts every time, so ownership changes since
        /// the last showing are reflected; hiding needs no data, so Reset can call it before
        /// InitData has run.
        /// </summary>
        private void ShowPicker(bool visible)
        {
            if (visible)
            {
                if (_isInited == false)
                {
                    InitData();
                    _isInited = true;
                }
                
                SortItems();
            }
            
            _isPickerVisible = visible;
            _pickerRoot.SetActive(visible);
            
            // The button's z rotation of 0 or 180 shows whether the picker is open.
            if (visible)
            {
                _pickerButton.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                _pickerButton.transform.localRotation = Quaternion.Euler(0, 0, 180);
            }
        }

        private void HandleScanButton()
        {
            _trophyToScanSignal.Fire();
        }

        private void HandlePhotoButton()
        {
            StartCoroutine(CaptureScreenShot());
        }

        private void HandleLocateButton()
        {
            // Hides the locate button and the indicator, then activates the model view at the
            // world origin and attaches it to markerless tracking.
            ShowLocate(false);
            _trophyModelView.gameObject.SetActive(true);
            _trophyModelView.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));
            _voidArCamera.SetMarkerlessParent(_trophyModelView.gameObject);
            _voidArCamera.StartMarkerlessTracking();
            _isLocated = true;
        }

        private void HandleResetButtom()
        {
            // Tracking is reset and the model view returned to the origin, but the view stays
            // active; the locate button reappears so the model can be placed again.
            _voidArCamera.ResetMarkerlessTracking();
            _trophyModelView.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));
            _isLocated = false;
            ShowLocate(true);
        }
        
        private void HandleTrophySelected(TrophyItemView view)
        {
            // The highlight image is moved onto the chosen item's position.
            _selectedImage.transform.position = view.transform.position;
            _selectedImage.gameObject.SetActive(true);
            LoadModel(view.TrophyId);
            
            if (!_isLocated)
            {
                ShowLocate(true);    
            }
        }
        
        private void LoadModel(int trophyId)
        {
            // Picking the trophy already shown or loading does nothing, and so does one with no
            // manifest or model entry; in those cases the current model stays.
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
            
            // The id is set before the async load finishes; if that load fails it is cleared
            // again, so selecting the same trophy retries.
            _currentTrophyId = trophyId;
            
            // Example: ProjectId 3 and FileName cup.bundle give
            // persistentDataPath/projects/project_3/model/cup.bundle.
            var bundlePath = $"{Application.persistentDataPath}/projects/project_{_manifestService.ProjectId}/model/{modelItem.FileName}";
            _coroutingService.StartCoroutine(LoadBundleAsync(bundlePath, trophyId));
        }

        private IEnumerator LoadBundleAsync(string path, int trophyId)
        {
            var bundleRequest = AssetBundle.LoadFromFileAsync(path);
            yield return bundleRequest;
            var bundle = bundleRequest.assetBundle;
            if (bundle == null)
            {
                Debug.Log("Failed to load AssetBunlde");
                if (_currentTrophyId == trophyId)
                {
                    _currentTrophyId = 0;
                }
                yield break;
            }

            // A load overtaken by a later pick, or by Close, is dropped, so only the model picked
            // last is shown.
            if (_currentTrophyId != trophyId)
            {
                bundle.Unload(true);
                yield break;
            }

            // The model is instantiated before the bundle is unloaded with false, which frees the
            // bundle but keeps the objects already taken from it.
            var model = Instantiate(bundle.mainAsset as GameObject);
            bundle.Unload(false);

            // The old model is detached before Destroy because Destroy takes effect only at the
            // end of the frame; until then it would otherwise still sit under ModelParent beside
            // the new one.
            if (_currentModel != null)
            {
                _currentModel.transform.SetParent(null);
                Destroy(_currentModel);
            }

            _currentModel = model;
            Resources.UnloadUnusedAssets();

            // Passing false keeps the model's local position, rotation and scale, so it sits
            // relative to ModelParent and takes on its swipe rotation and pinch scale.
            _currentModel.transform.SetParent(_trophyModelView.ModelParent, false);
        }
        
        private void ShowLocate(bool visible)
        {
            _voidArCamera.SetIndicatorVisible(visible);
            _locateButton.gameObject.SetActive(visible);
        }
        
        private IEnumerator CaptureScreenShot()
        {
            // Every enabled canvas is switched off so no UI appears in the shot; only those are
            // recorded, so canvases that were already off stay off afterwards.
            var canvasList = FindObjectsOfType<Canvas>();
            var changedList = new List<Canvas>();
            for (int i = 0; i < canvasList.Length; i++)
            {
                if (canvasList[i].enabled)
                {
                    canvasList[i].enabled = false;
                    changedList.Add(canvasList[i]);
                }
            }
            
            // ReadPixels has to run after rendering finishes, so the capture waits for the end of
            // the frame.
            yield return new WaitForEndOfFrame();
            // A screen-sized RGB texture without mipmaps; it is handed to the ScreenShot signal
            // and not kept here.
            var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();

            foreach (var canvas in changedList)
            {
                canvas.enabled = true;
            }
            
            _screenShotSignal.Fire(texture);
        }
        
        private void InitData()
        {
            _discoverService.Load();
            _trophyService.Load();
            
            var count = _manifestService.Trophies.Count;

            // This is a ceiling division: 17 trophies give 2 + 1 = 3 pages, 16 give 2, and 0 give
            // 0, raised to 1 so the picker always has a page.
            var pageCount = count / PageCapacity + (count % PageCapacity == 0 ? 0 : 1);
            if (pageCount == 0)
            {
                pageCount = 1;
            }
            
            for (int i = 0; i < pageCount; i++)
            {
                var pagePicker = _pickerItemFactory.Create();
                pagePicker.PageIndex = i;
                _pagePickers.Add(pagePicker);
                pagePicker.transform.SetParent(_pickerScrollRect.content, false);

                var pageIndicator = _indicatorItemFactory.Create();
                pageIndicator.Selected(false);
                _pageIndicators.Add(pageIndicator);
                pageIndicator.transform.SetParent(_indicatorParent, false);
            }

            // Items are created here but left unparented; SortItems places them on pages.
            for (int i = 0; i < count; i++)
            {
                var item = _trophyItemFactory.Create();
                _trophyItems.Add(item);

                item.TrophyId = _manifestService.Trophies[i].TrophyId;
                item.SetListener(HandleTrophySelected);
                
                // Items whose model or thumbnail entry is missing get no image load and keep their
                // default look.
                var modelItem = _manifestService.ModelManifest.Find(x => x.Id == _manifestService.Trophies[i].ResourceId);
                if (modelItem != null)
                {
                    var thumbnailItem = _manifestService.ThumbnailManifest.Find(x => x.Id == modelItem.ThumbnailId);
                    if (thumbnailItem != null)
                    {
                        // The file path goes through SGUtils.GetFileURL before WWW loads it.
                        var path = SGUtils.GetFileURL(
                            $"{Application.persistentDataPath}/projects/project_{_manifestService.ProjectId}/thumbnail/{thumbnailItem.FileName}");
                        _coroutingService.StartCoroutine(LoadTrophyImageAsync(item, path));
                    }
                }
            }
        }
        
        private void SortItems()
        {
            int trophyId;
            
            for (int i = 0; i < _trophyItems.Count; i++)
            {
                trophyId = _trophyItems[i].TrophyId;

                // Owned trophies get Order 0, are enabled and show no progress; the rest get Order
                // 1 and are disabled.
                if (_trophyService.IsOwned(trophyId))
                {
                    _trophyItems[i].Order = 0;
                    _trophyItems[i].SetEnable(true);
                    _trophyItems[i].SetProgress(string.Empty);
                }
                else
                {
                    _trophyItems[i].Order = 1;
                    _trophyItems[i].SetEnable(false);

                    if (_discoverService.IsTrophyCollectable(trophyId))
                    {
                        // For a collectable trophy the progress reads, for example, 2/5 when 2 of
                        // its 5 debris are found.
                        _trophyItems[i].SetProgress($"{_discoverService.GetTrophyProgress(trophyId)}/{_discoverService.GetTrophyDebrisCount(trophyId)}");
                    }
                    else
                    {
                        _trophyItems[i].SetProgress(string.Empty);
                    }
                }
            }

            // OrderBy keeps equal keys in their existing order, so within each group the manifest
            // order stays.
            var orderedlist = _trophyItems.OrderBy(x => x.Order).ToList();
            
            for (int i = 0; i < _pagePickers.Count; i++)
            {
                for (int j = 0; j < PageCapacity; j++)
                {
                    // Item k of the sorted list goes to page k / 8 at slot k % 8; item 10 lands on
                    // page 1, slot 2.
                    var index = i * PageCapacity + j;
                    if (index < orderedlist.Count)
                    {
                        orderedlist[index].transform.SetParent(_pagePickers[i].transform, false);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        private void Reset()
        {
            // Tracking is reset and its parent cleared before the model view is deactivated and
            // returned to the origin.
            _voidArCamera.ResetMarkerlessTracking();
            _voidArCamera.SetMarkerlessParent(null);
            _voidArCamera.SetIndicatorVisible(false);
            _locateButton.gameObject.SetActive(false);
            ShowPicker(false);
            _trophyModelView.gameObject.SetActive(false);
            _trophyModelView.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));
            _isLocated = false;
            _selectedImage.gameObject.SetActive(false);
        }
        
        private IEnumerator LoadTrophyImageAsync(TrophyItemView view, string path)
        {
            WWW payload = new WWW(path);
            yield return payload;
            // A failed download leaves the item's default image, and the WWW is disposed in either
            // case.
            if (string.IsNullOrEmpty(payload.error))
            {
                view.SetImage(payload.texture);
            }
            payload.Dispose();
        }

        /// <summary>
        /// Only targets carrying a TrophyPagePickerItem count; the previous page's indicator is
        /// switched off before the new page's is lit, so at most one is lit.
        /// </summary>
        public void HandlePageSelected(GameObject target)
        {
            var picker = target.GetComponent<TrophyPagePickerItem>();
            if (picker != null)
            {
                if (_selectedPageIndex != -1)
                {
                    _pageIndicators[_selectedPageIndex].Selected(false);
                }
                
                _selectedPageIndex = picker.PageIndex;
                _pageIndicators[_selectedPageIndex].Selected(true);
            }
        }
    }
}
