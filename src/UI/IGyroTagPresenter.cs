namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// 陀螺仪碎片
    /// </summary>
    public interface IGyroTagPresenter
    {
        /// <summary>
        /// 打开
        /// </summary>
        void Open();

        /// <summary>
        /// 关闭
        /// </summary>
        void Close();

        /// <summary>
        /// 初始化创建陀螺仪碎片
        /// </summary>
        void InitCreateGyroTagItems();
    }
}
