namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// 游戏界面接口
    /// </summary>
    public interface IGamePresenter : IUIPresenter
    {
        /// <summary>
        /// 设置游戏资源包路径
        /// </summary>
        /// <param name="path">资源包路径</param>
        void SetBundlePath(string path);
    }
}
