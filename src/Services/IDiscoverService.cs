namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 探索服务
    /// </summary>
    public interface IDiscoverService
    {
        /// <summary>
        /// 增加碎片
        /// </summary>
        /// <param name="id">碎片id</param>
        void AddDebris(int id);

        /// <summary>
        /// 加载数据
        /// </summary>
        void Load();

        /// <summary>
        /// （探索）互动是否完成
        /// </summary>
        bool IsCompleted(int id);

        /// <summary>
        /// 获取目标奖杯Id不可收集返回-1
        /// </summary>
        /// <param name="id">互动ID</param>
        /// <returns></returns>
        int GetTargetTrophy(int id);

        /// <summary>
        /// 奖杯是不是解锁了
        /// </summary>
        /// <param name="id">奖杯ID</param>
        /// <returns></returns>
        bool IsCollected(int id);

        /// <summary>
        /// 奖杯是否可收集
        /// </summary>
        /// <param name="trophyId"></param>
        /// <returns></returns>
        bool IsTrophyCollectable(int trophyId);

        /// <summary>
        /// 获取奖杯碎片获得进度
        /// </summary>
        /// <param name="trophyId">奖杯ID</param>
        /// <returns></returns>
        int GetTrophyProgress(int trophyId);

        /// <summary>
        /// 获取奖杯碎片数量
        /// </summary>
        /// <param name="trophyId">奖杯ID</param>
        /// <returns></returns>
        int GetTrophyDebrisCount(int trophyId);
    }
}
