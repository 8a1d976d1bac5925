namespace RENNOTIA.Town.Presenters
{
    /// <summary>
    /// 探索界面接口
    /// </summary>
    public interface ILookPresenter
    {
        /// <summary>
        /// 初始化
        /// </summary>
        void InitLookPresenter();
    }
}
