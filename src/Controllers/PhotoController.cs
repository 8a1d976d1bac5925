/*
 * Runs the photo scene, with the photo presenter open and the share panel starting closed. A
 * screenshot signal puts the texture on the share panel and then opens it. A share signal hands a
 * target and file path to the native service. An exit signal returns to the previous scene.
 */
using System;
using UnityEngine;
using Zenject;
using RENNOTIA.Town.UI;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Presenters;
using RENNOTIA.Town.Services;

namespace RENNOTIA.Town.Controllers
{
    public class PhotoController : IInitializable, IDisposable
    {
        private const string ShareTitle = "title";
        private const string ShareContent = "content";

        private IPhotoPresenter _photoPresenter;
        private IPhotoSharePresenter _photoSharePresenter;
        private INativeService _nativeService;
        private ISceneService _sceneService;

        public PhotoController(IPhotoPresenter photoPresenter, 
            IPhotoSharePresenter photoSharePresenter, 
            INativeService nativeService,
            ISceneService sceneService)
        {
            _photoPresenter = photoPresenter;
            _photoSharePresenter = photoSharePresenter;
            _nativeService = nativeService;
            _sceneService = sceneService;
        }

        public void Initialize()
        {
            _photoPresenter.Open();
            _photoSharePresenter.Close();
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// 截屏信号处理
        /// </summary>
        public void HandleScreenshotSignal(Texture2D texture)
        {
            // 设置图片
            _photoSharePresenter.ShowPhoto(texture);
            // 打开分享面板
            _photoSharePresenter.Open();
       }

        public void HandleShareSocialitySignal(string target, string path)
        {
            // Title and content are always the constants above, whatever the target.
            _nativeService.ShareImage(target, path, ShareTitle, ShareContent);
        }

        public void HandleExitSignal()
        {
            _sceneService.BackToLastScene();
        }
    }
}
