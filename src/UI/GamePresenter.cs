/*
 * Runs the current game from the game service in this view. Open hides the loading visuals,
 * activates the view and calls LoadGame. LoadGame shows a background and a progress slider and
 * loads the game's AssetBundle asynchronously. When the bundle is ready, a controller is built
 * from its main asset through the factory, the loading visuals are hidden, the controller's events
 * are subscribed and the game starts. When the game ends the service is told it finished; when it
 * exits the service is told and GameSignals.Exit is fired. UnloadGame destroys the controller's
 * root object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Zenject;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Signals;
using System;

namespace RENNOTIA.Town.UI
{
    public class GamePresenter : MonoBehaviour, IGamePresenter
    {
        [SerializeField]
        Image _backgroundImage;
        [SerializeField]
        Slider _progressSlider;

        GameControllerFactory _gameControllerFactory;
        IGameService _gameService;
        GameSignals.Exit _exitSignal;
        IGameController _gameController;

        public GamePresenter()
        {
        }

        [Inject]
        void Construct(IGameService gameService, GameControllerFactory gameControllerFactory,
            GameSignals.Exit exitSignal, IManifestService manifestService)
        {
            _gameService = gameService;
            _gameControllerFactory = gameControllerFactory;
            _exitSignal = exitSignal;
            // Set during injection: Unity's compensateSensors makes sensor input account for the
            // screen orientation.
            Input.compensateSensors = true;
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void SetBundlePath(string path)
        {
        }

        private void ShowLoading(bool visible)
        {
            _backgroundImage.gameObject.SetActive(visible);
            _progressSlider.gameObject.SetActive(visible);
        }

        public void Open()
        {
            HideAll();
            gameObject.SetActive(true);
            LoadGame();
        }

        private void HideAll()
        {
            _backgroundImage.gameObject.SetActive(false);
            _progressSlider.gameObject.SetActive(false);
        }

        private void LoadGame()
        {
            ShowLoading(true);
            _progressSlider.value = 0;

            // A CurrentGameId of 0 loads nothing, leaving the loading view shown at 0.
            if (_gameService.CurrentGameId != 0)
            {
                var bundlePath = _gameService.GetGameBundlePath(_gameService.CurrentGameId);

                StartCoroutine(LoadBundleAsync(bundlePath, ProgressReporter));
            }
        }

        /// <summary>
        /// Needs a controller from a completed load, because it dereferences _gameController; after
        /// this a new Open is required before another game runs.
        /// </summary>
        public void UnloadGame()
        {
            Destroy(_gameController.RootGameObject);
            _gameController = null;
            Resources.UnloadUnusedAssets();
        }

        private void ProgressReporter(float progress)
        {
            _progressSlider.value = progress;
        }

        IEnumerator LoadBundleAsync(string path, Action<float> reporter)
        {
            // Progress goes to the reporter once per frame until the request completes.
            AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromFileAsync(path);
            while (!bundleRequest.isDone)
            {
                if (reporter != null)
                {
                    reporter(bundleRequest.progress);
                }
                yield return null;
            }

            AssetBundle bundle = bundleRequest.assetBundle;
            // On failure the method stops with the loading visuals still shown and no controller.
            if (bundle == null)
            {
                Debug.Log("Failed to load AssetBunlde");
                yield break;
            }

            // The controller must be created before the bundle is unloaded. Unload(false) releases
            // the bundle but keeps objects already loaded from it.
            _gameController = _gameControllerFactory.Create(bundle.mainAsset as GameObject);
            bundle.Unload(false);
            PrepareGame();
        }

        private void PrepareGame()
        {
            ShowLoading(false);
            // Handlers are attached before StartGame, so events raised during start are not
            // missed.
            _gameController.GameEnded += HandleGameEndedEvent;
            _gameController.GameStarted += HandleGameStartedEvent;
            _gameController.GameExited += HandleGameExitedEvent;
            _gameController.StartGame();
        }

        void HandleGameEndedEvent(object sender, GameResultEventArgs e)
        {
            _gameService.FinishGame();
        }

        void HandleGameStartedEvent(object sender, EventArgs e)
        {
        }

        void HandleGameExitedEvent(object sender, EventArgs e)
        {
            // The service is updated before the exit signal fires, so listeners see the exited
            // state.
            _gameService.ExitGame();
            _exitSignal.Fire();
        }
    }
}
