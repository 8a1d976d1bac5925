namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// 奖杯界面接口
    /// </summary>
    public interface ITrophyPresenter : IUIPresenter
    {
    }
}
