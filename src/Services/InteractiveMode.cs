namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 互动方式
    /// </summary>
    public enum InteractiveMode
    {
        /// <summary>
        /// 无
        /// </summary>
        None, //无

        /// <summary>
        /// 自动
        /// </summary>
        Auto, // 自动

        /// <summary>
        /// 图像
        /// </summary>
        Image, // 图像

        /// <summary>
        /// 模型
        /// </summary>
        Model, // 模型

        /// <summary>
        /// 人脸
        /// </summary>
        Face, //人脸
        /// <summary>
        /// 手动点击
        /// </summary>
        Manual // 手动点击
    }
}
