using UnityEngine;

namespace RENNOTIA.Town.Presenters
{
    /// <summary>
    /// IVideoPresenter.
    /// </summary>
    public interface IVideoPresenter
    {
        /// <summary>
        /// Stop.
        /// </summary>
        void Stop();

        /// <summary>
        /// 播放视频
        /// </summary>
        void Play(string url, Transform parent);
    }
}
