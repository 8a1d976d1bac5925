using RENNOTIA.Town.UI;

namespace RENNOTIA.Town.Presenters
{
    /// <summary>
    /// 拍照界面接口
    /// </summary>
    public interface IPhotoPresenter : IUIPresenter
    {
    }
}
