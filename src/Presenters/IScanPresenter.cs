using RENNOTIA.Town.UI;
using Vuforia;

namespace RENNOTIA.Town.Presenters
{
    /// <summary>
    /// 扫描界面接口
    /// </summary>
    public interface IScanPresenter : IUIPresenter
    {
        /// <summary>
        /// 发现Trackable
        /// </summary>
        /// <param name="target">目标</param>
        void HandleTrackableFound(TrackableBehaviour target);

        /// <summary>
        /// Trackable消失
        /// </summary>
        /// <param name="target">目标</param>
        void HandleTrackableLost(TrackableBehaviour target);
    }
}
