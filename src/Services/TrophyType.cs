namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// Type of the trophy.
    /// 奖杯类型
    /// </summary>
    public enum TrophyType
    {
        /// <summary>
        /// None is 0 and marks an unset trophy type.
        /// </summary>
        None,

        Model, // 大熊猫

        Game, // 游戏

        Album // 录音
    }
}
