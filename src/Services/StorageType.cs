namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 持久化类型
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// Local is 0, so an unset value means local storage.
        /// </summary>
        Local, // 本地

        Remote // 远程
    }
}
