namespace RENNOTIA.Town.VoidAR
{
    /// <summary>
    /// The key is separate from the active flag, so each must be set on its own.
    /// </summary>
    public interface IVoidARMarker
    {
        /// <summary>
        /// 是否激活
        /// </summary>
        /// <returns></returns>
        bool GetActive();

        /// <summary>
        /// 获取key
        /// </summary>
        /// <returns></returns>
        string GetKey();

        /// <summary>
        /// 设置激活
        /// </summary>
        /// <param name="value"></param>
        void SetActive(bool value);

        /// <summary>
        /// 设置key
        /// </summary>
        /// <param name="key"></param>
        void SetKey(string key);
    }
}
