using UnityEngine;

namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// 显示照片墙分享界面
    /// </summary>
    public interface IPhotoSharePresenter : IUIPresenter
    {
        /// <summary>
        /// 显示照片
        /// </summary>
        /// <param name="photo">照片</param>
        void ShowPhoto(Texture2D photo);
    }
}
