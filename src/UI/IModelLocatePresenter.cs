namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// 模型定位界面接口
    /// </summary>
    public interface IModelLocatePresenter : IUIPresenter
    {
    }
}
