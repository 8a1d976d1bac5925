using RENNOTIA.Town.Services;
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 陀螺仪数据服务
    /// </summary>
    public interface IGyroTagService
    {
        /// <param name="targetLongitude">自经度</param>
        /// <param name="targetLatitude">自纬度</param>
        /// <param name="distance">输出距离度</param>
        /// <returns></returns>
        Vector3 GetUnityPoint(double targetLongitude, double targetLatitude, out float distance);

        /// <returns></returns>
        Vector3 GetUnityPoint(double selfLongitude, double selfLatitude, double targetLongitude, double targetLatitude, out float distance);
    }
}
