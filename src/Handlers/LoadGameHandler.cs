/*
 * Handles the load-game command. It parses the JSON payload for an interactive id, tells the game
 * service which game is being entered, stores the raw payload on the scene service, and starts an
 * asynchronous load of the Game scene. Any exception in these steps is logged and not rethrown, so
 * a payload that fails to parse leads to no scene load.
 */
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Services;
using Newtonsoft.Json;
using UnityEngine;

namespace RENNOTIA.Town.Handlers
{
    /// <summary>
    /// 加载游戏场景处理器
    /// </summary>
    public class LoadGameHandler : ICommandHandler
    {
        private ISceneService _sceneService;
        private IGameService _gameService;

        public LoadGameHandler(ISceneService sceneService, IGameService gameService)
        {
            _sceneService = sceneService;
            _gameService = gameService;
        }

        /// <summary>
        /// 执行处理
        /// </summary>
        /// <param name="data"></param>
        public void Execute(string data)
        {
            try
            {
                var parameter = JsonConvert.DeserializeObject<Parameter>(data);
                _gameService.EnterGame(parameter.InteractiveId);
                // The whole payload, not only the id, is stored before the load starts.
                _sceneService.SourceData = data;
                _sceneService.LoadSceneAsync("Game");
            }
            catch (System.Exception e)
            {
                Debug.Log("LoadGame parameter error! "+e.Message);
            }

        }

        class Parameter
        {
            public int InteractiveId;
            public int Source;
        }
    }
}
