namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 原生界面类型
    /// </summary>
    public enum NativeViewType
    {
        /// <summary>
        /// Home is 0, so an unset value means the home view.
        /// </summary>
        Home, // 首界面

        ImageText // 图文界面
    }
}
