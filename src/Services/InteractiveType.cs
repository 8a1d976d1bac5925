namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 互动类型
    /// </summary>
    public enum InteractiveType
    {
        /// <summary>
        /// None is 0 and means no interaction type. Appending new members keeps existing values
        /// stable.
        /// </summary>
        None,

        Game, // 游戏

        Video, // 视频

        Model, // 模型

        Audio, // 音频

        Sign, // 签到

        Discover, // 探索

        // 互动图文
        ImageText, // 图文
    }
}
