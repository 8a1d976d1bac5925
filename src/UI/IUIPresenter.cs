namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// 界面接口
    /// </summary>
    public interface IUIPresenter
    {
        /// <summary>
        /// 打开
        /// </summary>
        void Open();

        /// <summary>
        /// 关闭
        /// </summary>
        void Close();
    }
}
