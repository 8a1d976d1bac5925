namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 识别到的类型
    /// </summary>
    public enum TargetType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,

        /// <summary>
        /// 商家点
        /// </summary>
        Business,

        /// <summary>
        /// 留言点
        /// </summary>
        Comment,

        /// <summary>
        /// 照片墙
        /// </summary>
        Photo,

        /// <summary>
        /// 模型点
        /// </summary>
        Model,

        /// <summary>
        /// 视频
        /// </summary>
        Video,

        /// <summary>
        /// 互动图
        /// </summary>
        Interaction
    }
}
