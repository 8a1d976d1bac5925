/*
 * Opens the game presenter when initialized and closes it on disposal; an exit signal returns to
 * the previous scene through the scene service.
 */
using System;
using UnityEngine;
using Zenject;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.UI;
using RENNOTIA.Town.Services;

namespace RENNOTIA.Town.Controllers
{
    public class GameController : IInitializable, IDisposable
    {
        private IGamePresenter _gamePresenter;
        private ISceneService _sceneService;

        /// <summary>
        /// Method injection; only the presenter and the scene service are kept.
        /// </summary>
        [Inject]
        private void Construct(IGamePresenter gamePresenter,
            ISceneService sceneService,
            INativeService nativeService,
            CoroutineService coroutineService)
        {
            _gamePresenter = gamePresenter;
            _sceneService = sceneService;

        }

        public void Initialize()
        {
            _gamePresenter.Open();
        }

        public void Dispose()
        {
            _gamePresenter.Close();
        }

        public void HandleExitSignal()
        {
            _sceneService.BackToLastScene();
        }


    }
}
