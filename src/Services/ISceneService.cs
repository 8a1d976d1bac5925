using RENNOTIA.Town.Common;

namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 场景服务
    /// </summary>
    public interface ISceneService
    {
        /// <summary>
        /// 异步加载场景
        /// </summary>
        /// <param name="name">场景名</param>
        void LoadSceneAsync(string name);

        /// <summary>
        /// 返回上一场景
        /// </summary>
        void BackToLastScene();

        /// <summary>
        /// This value is shared between scenes; it is read and written through the service rather
        /// than passed directly.
        /// </summary>
        string SourceData { get; set; }
    }
}
