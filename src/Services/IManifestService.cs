using System.Collections.Generic;

namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 资源清单服务
    /// </summary>
    public interface IManifestService
    {
        /// <summary>
        /// 项目Id
        /// </summary>
        int ProjectId { get; }

        /// <summary>
        /// 模型
        /// </summary>
        List<ResourceItem> ModelManifest { get; }

        /// <summary>
        /// 视频
        /// </summary>
        List<ResourceItem> VideoManifest { get; }

        /// <summary>
        /// 图像识别
        /// </summary>
        List<ResourceItem> RecognizeImageManifest { get; }

        /// <summary>
        /// 视频缩略图
        /// </summary>
        List<ResourceItem> ThumbnailManifest { get; }

        /// <summary>
        /// 游戏列表
        /// </summary>
        List<ResourceItem> GameManifest { get; }

        /// <summary>
        /// 互动列表
        /// </summary>
        List<InteractiveItem> InteractiveItems { get; }

        /// <summary>
        /// 激活点列表
        /// </summary>
        List<ActivateItem> ActivateItems { get; }

        /// <summary>
        /// 互动图列表
        /// </summary>
        List<InteractiveImage> InteractiveImages { get; }

        /// <summary>
        /// 位置点列表
        /// </summary>
        List<LocationItem> LocationItems { get; }

        /// <summary>
        /// 奖杯列表
        /// </summary>
        List<TrophyItem> Trophies { get; }

        /// <summary>
        /// 碎片列表
        /// </summary>
        List<DebrisItem> Debrises { get; }

        /// <summary>
        /// Ar探索的打开计数
        /// </summary>
        int ArLookOpenCount { get; set; }
    }
}
