/*
 * Loads and runs a game from an AssetBundle under StreamingAssets, for testing. Open hides the
 * main canvas (injected with Id "Main") and activates this view. LoadGame then shows a progress
 * slider and loads the bundle asynchronously. Once loaded, a controller is created through the
 * factory, the slider is hidden, events are wired and the game starts. When the game exits, its
 * root object is destroyed, unused assets are released, and Close restores the main canvas.
 */
using UnityEngine;
using System.Collections;
using Zenject;
using System;
using UnityEngine.UI;
using RENNOTIA.Town.Games;
using System.IO;

namespace RENNOTIA.Town.UI
{
    public class GameTestPresenter : MonoBehaviour, IGamePresenter
    {
        [SerializeField]
        Slider _progressSlider;
        /// <summary>
        /// Relative to Application.streamingAssetsPath. It can be set in the inspector or through
        /// SetBundlePath before Open.
        /// </summary>
        [SerializeField]
        string _gameBundlePath;
        IGameController _gameController;
        GameControllerFactory _gameControllerFactory;
        Canvas _mainCanvas;

        public GameTestPresenter()
        {
        }

        [Inject]
        void Construct(GameControllerFactory gameControllerFactory, [Inject(Id = "Main")] Canvas mainCanvas)
        {
            _gameControllerFactory = gameControllerFactory;
            _mainCanvas = mainCanvas;
        }

        private void LoadGame()
        {
            _progressSlider.gameObject.SetActive(true);
            _progressSlider.value = 0;
            // Example: "games/a" becomes the StreamingAssets folder followed by "games/a". A
            // rooted path would be used as it stands, since Path.Combine returns the second path
            // when it is rooted.
            StartCoroutine(LoadBundleAsync(Path.Combine(Application.streamingAssetsPath, _gameBundlePath)));
        }

        IEnumerator LoadBundleAsync(string path)
        {
            AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromFileAsync(path);
            while (!bundleRequest.isDone)
            {
                _progressSlider.value = bundleRequest.progress;
                yield return null;
            }

            AssetBundle bundle = bundleRequest.assetBundle;
            // On failure the slider stays visible and the main canvas stays hidden until Close is
            // called.
            if (bundle == null)
            {
                Debug.Log("Failed to load AssetBunlde");
                yield break;
            }

            _gameController = _gameControllerFactory.Create(bundle.mainAsset as GameObject);
            // Runs after Create has used mainAsset; the instantiated objects survive because
            // Unload is called with false.
            bundle.Unload(false);
            PrepareGame();
        }

        private void PrepareGame()
        {
            _progressSlider.gameObject.SetActive(false);
            _gameController.GameEnded += HandleGameEndedEvent;
            _gameController.GameStarted += HandleGameStartedEvent;
            _gameController.GameExited += HandleGameExitedEvent;
            _gameController.StartGame();
        }

        void HandleGameEndedEvent(object sender, GameResultEventArgs e)
        {
        }

        void HandleGameStartedEvent(object sender, EventArgs e)
        {
        }

        private void StartGame()
        {
            _gameController.StartGame();
        }

        void HandleGameExitedEvent(object sender, EventArgs e)
        {
            // The controller's root is destroyed before the reference is cleared, and
            // UnloadUnusedAssets then frees the assets it held.
            Destroy(_gameController.RootGameObject);
            _gameController = null;
            Resources.UnloadUnusedAssets();
            Close();
        }

        private void ProgressReporter(float progress)
        {
            _progressSlider.value = progress;
        }

        public void Open()
        {
            _mainCanvas.gameObject.SetActive(false);
            // The slider starts hidden here and LoadGame shows it at 0 straight after.
            _progressSlider.gameObject.SetActive(false);
            gameObject.SetActive(true);
            LoadGame();
        }

        public void Close()
        {
            _mainCanvas.gameObject.SetActive(true);
            gameObject.SetActive(false);
        }

        public void SetBundlePath(string path)
        {
            _gameBundlePath = path;
        }
    }
}
