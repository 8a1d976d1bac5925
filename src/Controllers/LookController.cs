/*
 * Runs the look scene. Initialization turns the gyro camera off and then on, so
 * SetGyroEnable(true) starts from a disabled gyro, and then prepares the look presenter. Disposal
 * turns the gyro off again. An exit signal loads the scene named Entry asynchronously, and
 * OpenShopDetail only logs the id.
 */
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Presenters;
using RENNOTIA.Town.Services;
using System;
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.Controllers
{
    public class LookController : IInitializable, IDisposable
    {
        private ISceneService _sceneService;
        private IGyroCameraPresenter _gyroCameraPresenter;
        private ILookPresenter _lookPresenter;

        public LookController()
        {

        }

        [Inject]
        private void Construct(ISceneService sceneService,
            IGyroCameraPresenter gyroCameraPresenter,
            ILookPresenter lookPresenter)
        {
            _sceneService = sceneService;
            _lookPresenter = lookPresenter;
            _gyroCameraPresenter = gyroCameraPresenter;
        }

        public void Initialize()
        {
            //resolve build bug -->目前使用控制器开启陀螺仪 level 4->field 7
            _gyroCameraPresenter.GyroCamera2.SetGyroEnable(false);
            // Each enable also increments the manifest service's open counter and may start a
            // compass-heading coroutine.
            _gyroCameraPresenter.GyroCamera2.SetGyroEnable(true);

            //初始化“我的位置”界面
            _lookPresenter.InitLookPresenter();
        }

        public void Dispose()
        {
            //息屏 关闭陀螺仪

            _gyroCameraPresenter.GyroCamera2.SetGyroEnable(false);
        }


        public void OpenShopDetail(string shopId)
        {
            Debug.Log("ShopId:" + shopId);
        }

        public void HandleExitSignal()
        {
            _sceneService.LoadSceneAsync("Entry");
        }
    }
}
