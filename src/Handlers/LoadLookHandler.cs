using RENNOTIA.Town.Common;
using RENNOTIA.Town.Services;

namespace RENNOTIA.Town.Handlers
{
    /// <summary>
    /// 加载看 场景处理器
    /// </summary>
    public class LoadLookHandler : ICommandHandler
    {
        private ISceneService _sceneService;
        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sceneService"></param>
        public LoadLookHandler(ISceneService sceneService)
        {
            _sceneService = sceneService;
        }
        
        /// <summary>
        /// 执行处理
        /// </summary>
        /// <param name="data"></param>
        public void Execute(string data)
        {
            // The data is ignored and SourceData keeps whatever an earlier command set.
            _sceneService.LoadSceneAsync("Look");
        }
    }
}
