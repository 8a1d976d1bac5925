namespace RENNOTIA.Town.VoidAR
{
    /// <summary>
    /// UpdateTracking takes the same integer codes that GetTrackingState returns.
    /// </summary>
    public interface IVoidARTracking
    {
        /// <summary>
        /// 是否激活
        /// </summary>
        /// <returns></returns>
        bool GetActive();

        /// <summary>
        /// 获取状态
        /// </summary>
        /// <returns></returns>
        int GetTrackingState();

        /// <summary>
        /// 设置激活
        /// </summary>
        /// <param name="value"></param>
        void SetActive(bool value);

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="stateCode"></param>
        void UpdateTracking(int stateCode);
    }
}
