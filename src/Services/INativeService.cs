using RENNOTIA.Town.Common;

namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 原生机服务
    /// </summary>
    public interface INativeService
    {
        /// <summary>
        /// 获取配置文件
        /// </summary>
        /// <param name="configType">配置类型</param>
        /// <returns>配置文件</returns>
        string GetConfig(ConfigType configType);

        /// <summary>
        /// 获取当前活动点目录名
        /// </summary>
        /// <returns>活动点目录</returns>
        string GetWorkingActivate();

        /// <summary>
        /// 保存照片到相册
        /// </summary>
        /// <param name="path">照片路径</param>
        /// <returns>保存是否成功</returns>
        bool SavePhotoToAlbum(string path);

        /// <summary>
        /// 获取当前用户定位
        /// </summary>
        /// <returns>当前用户定位</returns>
        string GetCurrentLocation();

        /// <summary>
        /// 获取位置1和位置2之间的距离
        /// </summary>
        /// <returns>位置1和位置2之间的距离</returns>
        double GetDistanceBetweenTwoPoint(double point1Lat, double point1Lng, double point2Lat, double point2Lng);

        /// <summary>
        /// 分享图片
        /// </summary>
        /// <param name="platform">平台</param>
        /// <param name="path">路径</param>
        /// <param name="title">标题</param>
        /// <param name="text">内容</param>
        void ShareImage(string platform, string path, string title, string text);

        /// <summary>
        /// 显示原生界面
        /// </summary>
        /// <param name="nativeViewType">原生界面类型</param>
        /// <param name="data">数据</param>
        void ShowNativeView(NativeViewType nativeViewType, string data);

        /// <summary>
        /// 获取项目id
        /// </summary>
        int GetProjectId();

        /// <summary>
        /// 交互打点接口
        /// </summary>
        /// <param name="eventType">用户操作类型</param>
        /// <param name="eventData">操作数据</param>
        void RaiseUserEvent(UserEventType eventType, string eventData);

        /// <summary>
        /// 获取Test包奖杯Id
        /// </summary>
        /// <returns></returns>
        string GetTestTrophy();
    }
}
