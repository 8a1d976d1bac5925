/*
 * Handles the load-scan command by storing the raw command payload on the scene service and then
 * starting an asynchronous load of the Scan scene; the payload is not parsed here.
 */
using Newtonsoft.Json;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Services;
using UnityEngine;

namespace RENNOTIA.Town.Handlers
{
    /// <summary>
    /// 加载Scan场景处理器
    /// </summary>
    public class LoadScanHandler : ICommandHandler
    {
        private ISceneService _sceneService;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sceneService"></param>
        public LoadScanHandler(ISceneService sceneService)
        {
            _sceneService = sceneService;
        }

        /// <summary>
        /// 执行处理
        /// </summary>
        /// <param name="data"></param>
        public void Execute(string data)
        {
            // Stored first, so the payload is already set when the load begins.
            _sceneService.SourceData = data;
            _sceneService.LoadSceneAsync("Scan");
        }
    }
}
