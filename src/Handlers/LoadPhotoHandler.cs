/*
 * Handles the load-photo command by storing the raw command payload on the scene service and then
 * starting an asynchronous load of the Photo scene; the payload is not parsed here.
 */
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Services;
using Newtonsoft.Json;

namespace RENNOTIA.Town.Handlers
{
    /// <summary>
    /// 加载照片识别场景处理器
    /// </summary>
    public class LoadPhotoHandler: ICommandHandler
    {
        private ISceneService _sceneService;
        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sceneService"></param>
        public LoadPhotoHandler(ISceneService sceneService)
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
            _sceneService.LoadSceneAsync("Photo");
        }
    }
}
