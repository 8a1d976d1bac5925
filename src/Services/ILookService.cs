using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    /// <summary>
    /// 探索界面模型
    /// </summary>
    public interface ILookService
    {
        /// <summary>
        /// 留言点数据读取完成
        /// </summary>
        event EventHandler<CommentPointArg> OnCommentDataRead;

        /// <summary>
        /// 照片墙数据读取完成
        /// </summary>
        event EventHandler<PhotoPointArg> OnPhotoDataRead;

        /// <param name="targetLongitude">自经度</param>
        /// <param name="targetLatitude">自纬度</param>
        /// <param name="distance">输出距离度</param>
        /// <returns></returns>
        Vector3 GetUnityPoint(double targetLongitude, double targetLatitude, out float distance);

        /// <returns></returns>
        Vector3 GetUnityPoint(double selfLongitude, double selfLatitude, double targetLongitude, double targetLatitude, out float distance);

        /// <summary>
        /// 获取餐饮，住宿及商铺数据
        /// </summary>
        /// <returns></returns>
        List<BusinessPoint> GetBusinessDatas();

        /// <summary>
        /// 获取留言点数据
        /// </summary>
        void GetCommentDatas();

        /// <summary>
        /// 获取照片墙数据
        /// </summary>
        void GetPhotoDatas();

        /// <summary>
        /// 获取模型点数据
        /// </summary>
        /// <returns></returns>
        List<ModelPoint> GetModelDatas();
    }
}
