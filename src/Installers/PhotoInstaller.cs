/*
 * Binds the photo scene: scene-loading signals with ISceneService, a platform-chosen AR service
 * with its agent, scene camera and prefab factories, and the photo controller with its presenters
 * and signals. Screenshot, share and exit signals all go into the one PhotoController singleton.
 * BindInterfacesAndSelfTo also exposes that singleton under every interface it implements. The
 * photo presenter and AR camera come from the existing scene. The share presenter and the selector
 * items are built from Resources prefabs named in Setting.
 */
using System;
using Zenject;
using UnityEngine;
using RENNOTIA.Town.VoidAR;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.UI;
using RENNOTIA.Town.Services;
using static RENNOTIA.Town.Signals.SceneSignals;
using RENNOTIA.Town.Controllers;
using static RENNOTIA.Town.Signals.PhotoSignals;
using RENNOTIA.Town.Views;
using RENNOTIA.Town.Presenters;

namespace RENNOTIA.Town.Installers
{
    public class PhotoInstaller : MonoInstaller<PhotoInstaller>
    {
        public PhotoInstaller.Settings Setting;

        public override void InstallBindings()
        {
            this.InstallSceneService();
            this.InstallVoidAR();
            this.InstallPhoto();
        }

        private void InstallPhoto()
        {
            this.Container.DeclareSignal<ScreenShot>();
            this.Container.DeclareSignal<ShareSociality>();
            this.Container.DeclareSignal<Exit>();
            // ScreenShot carries a Texture2D and ShareSociality carries two strings; each payload
            // is passed straight to the matching PhotoController handler.
            this.Container.BindSignal<Texture2D, ScreenShot>().To<PhotoController>(x => x.HandleScreenshotSignal).AsSingle();
            this.Container.BindSignal<string, string, ShareSociality>().To<PhotoController>(x => x.HandleShareSocialitySignal).AsSingle();
            this.Container.BindSignal<Exit>().To<PhotoController>(x => x.HandleExitSignal).AsSingle();
            this.Container.BindInterfacesAndSelfTo<PhotoController>().AsSingle();
            // The photo presenter is an object of the scene itself, not a prefab.
            this.Container.Bind<IPhotoPresenter>().To<PhotoPresenter>().FromComponentInHierarchy().AsSingle();
            // Each Create call on this factory instantiates a new ModelSelectorItemView prefab, so
            // the number of items follows how often the factory is called.
            this.Container.BindFactory<ModelSelectorItemView, ModelSelectorItemView.Factory>().FromComponentInNewPrefabResource(Setting.ModelSelectorItemViewPath);
            // Created once from its prefab and parented under the transform group named by
            // Setting.UIRoot, which is Canvas by default.
            this.Container.Bind<IPhotoSharePresenter>().To<PhotoSharePresenter>().FromComponentInNewPrefabResource(Setting.PhotoSharePresenterPath).UnderTransformGroup(Setting.UIRoot).AsSingle();
        }

        private void InstallVoidAR()
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                this.Container.Bind<IVoidARService>().To<VoidARServiceAndroid>().AsSingle();
            }
            else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
                this.Container.Bind<IVoidARService>().To<VoidARServiceIOS>().AsSingle();
            }
            else
            {
                this.Container.Bind<IVoidARService>().To<VoidARServiceDefault>().AsSingle();
            }
            this.Container.Bind<VoidARAgent>().ToSelf().AsSingle();
            // Unlike in the look scene, the AR camera here is looked up in the scene, so a
            // VoidARCamera component must be present when it is first resolved.
            this.Container.Bind<VoidARCamera>().FromComponentInHierarchy().AsSingle();
            this.Container.BindFactory<VoidARImageTarget, VoidARImageTarget.Factory>().FromComponentInNewPrefabResource(Setting.VoidARImageTargetPath);
            this.Container.BindFactory<VoidARVideoPlayer, VoidARVideoPlayer.Factory>().FromComponentInNewPrefabResource(Setting.VoidARVideoPlayerPath);
        }

        private void InstallSceneService()
        {
            this.Container.DeclareSignal<LoadStarted>();
            this.Container.DeclareSignal<LoadFinished>();
            this.Container.DeclareSignal<LoadProgressed>();
            this.Container.Bind<ISceneService>().To<SceneService>().AsSingle();
        }

        [Serializable]
        public class Settings
        {
            public string UIRoot = "Canvas";
            public string PhotoSharePresenterPath = "UI/PhotoSharePresenter";
            public string TrophyModelViewPath = "UI/TrophyModelView";
            public string ModelSelectorItemViewPath = "Views/ModelSelectorItemView";
            public string VoidARVideoPlayerPath = "VoidAR/VoidARVideoPlayer";
            public string VoidARImageTargetPath = "VoidAR/VoidARImageTarget";
        }
    }
}
