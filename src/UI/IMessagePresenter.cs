namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// 消息界面接口
    /// </summary>
    public interface IMessagePresenter : IUIPresenter
    {
        /// <summary>
        /// 显示消息框
        /// </summary>
        /// <param name="content">内容</param>
        void ShowMessage(string content);
    }
}
