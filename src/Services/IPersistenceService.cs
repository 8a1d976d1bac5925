namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 持久化服务
    /// </summary>
    public interface IPersistenceService
    {
        /// <summary>
        /// 读取
        /// </summary>
        /// <param name="key">键</param>
        /// <returns>数据</returns>
        string Load(string key);

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        void Save(string key, string value);

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="key">键</param>
        void Delete(string key);

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="key">键</param>
        /// <returns>存在否</returns>
        bool Exists(string key);
    }
}
