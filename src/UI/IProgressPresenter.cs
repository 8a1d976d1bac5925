namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// 进度界面接口
    /// </summary>
    public interface IProgressPresenter : IUIPresenter
    {
        /// <summary>
        /// 设置进度
        /// </summary>
        /// <param name="value">值</param>
        void SetProgress(float value);

        /// <summary>
        /// 设置左侧内容
        /// </summary>
        /// <param name="content">内容</param>
        void SetLeftContent(string content);

        /// <summary>
        /// 设置右侧内容
        /// </summary>
        /// <param name="content">内容</param>
        void SetRightContent(string content);
    }
}
