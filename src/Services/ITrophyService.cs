namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 奖杯服务
    /// </summary>
    public interface ITrophyService
    {
        /// <summary>
        /// 添加奖杯
        /// </summary>
        /// <param name="trophyId">奖杯Id</param>
        void AddTrophy(int trophyId);

        /// <summary>
        /// 奖杯是否已拥有
        /// </summary>
        /// <param name="trophyId">奖杯Id</param>
        /// <returns>奖杯是否已拥有</returns>
        bool IsOwned(int trophyId);

        /// <summary>
        /// 加载数据
        /// </summary>
        void Load();
    }
}
