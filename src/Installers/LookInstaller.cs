/*
 * Binds the look scene: scene-loading signals and ISceneService, a platform-chosen AR service with
 * its agent and prefab factories, the look controller and presenters, the look service, and the
 * detail and exit signals. InstallBindings only registers these. Zenject builds each AsSingle
 * object on first resolve, so the order of the helper calls does not set the order of
 * construction. Prefab bindings load from Resources paths held in Setting. Both signal handlers go
 * into the same LookController singleton that BindInterfacesAndSelfTo registers.
 */
using System;
using Zenject;
using UnityEngine;
using RENNOTIA.Town.VoidAR;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Presenters;
using RENNOTIA.Town.Services;
using static RENNOTIA.Town.Signals.SceneSignals;
using RENNOTIA.Town.UI;
using RENNOTIA.Town.Controllers;
using static RENNOTIA.Town.Signals.LookSignals;

namespace RENNOTIA.Town.Installers
{
    public class LookInstaller : MonoInstaller<LookInstaller>
    {
        /// <summary>
        /// Unity serializes this field, so its paths can be changed in the inspector; otherwise the
        /// defaults written in Settings apply.
        /// </summary>
        public LookInstaller.Settings Setting;

        public override void InstallBindings()
        {
            this.InstallSceneService();
            this.InstallVoidAR();
            this.InstallLook();
            this.InstallService();
            this.InstallSignals();
        }

        private void InstallSceneService()
        {
            this.Container.DeclareSignal<LoadStarted>();
            this.Container.DeclareSignal<LoadFinished>();
            this.Container.DeclareSignal<LoadProgressed>();
            this.Container.Bind<ISceneService>().To<SceneService>().AsSingle();
        }

        private void InstallLook()
        {
            this.Container.BindInterfacesAndSelfTo<LookController>().AsSingle();
            // Taken from an object already in the scene hierarchy rather than instantiated, so a
            // GyroCameraPresenter must exist there when it is first resolved.
            this.Container.Bind<IGyroCameraPresenter>().To<GyroCameraPresenter>().FromComponentInHierarchy().AsSingle();
            // Instantiated once from the Resources prefab at Setting.LookPresenterPath; the
            // factories below instead create a new prefab instance on every Create call.
            this.Container.Bind<ILookPresenter>().To<LookPresenter>().FromComponentInNewPrefabResource(Setting.LookPresenterPath).AsSingle();
            this.Container.BindFactory<TargetBusinessUIView, TargetBusinessUIView.Factory>().FromComponentInNewPrefabResource(Setting.TargetBusinessUIViewPath);
            this.Container.BindFactory<TargetCommentUIView, TargetCommentUIView.Factory>().FromComponentInNewPrefabResource(Setting.TargetCommentUIViewPath);
            this.Container.BindFactory<TargetPhotoUIView, TargetPhotoUIView.Factory>().FromComponentInNewPrefabResource(Setting.TargetPhotoUIViewPath);
        }

        private void InstallService()
        {
            this.Container.Bind<ILookService>().To<LookService>().AsSingle();
        }

        private void InstallSignals()
        {
            this.Container.DeclareSignal<OpenTargetDetail>();
            // The string carried by OpenTargetDetail is passed to OpenShopDetail on the singleton
            // LookController.
            this.Container.BindSignal<string, OpenTargetDetail>().To<LookController>(x => x.OpenShopDetail).AsSingle();
            this.Container.DeclareSignal<Exit>();
            this.Container.BindSignal<Exit>().To<LookController>(x => x.HandleExitSignal).AsSingle();
        }

        private void InstallVoidAR()
        {
            // Application.platform reports the running player, so the editor and desktop builds
            // fall through to VoidARServiceDefault.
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
            this.Container.BindFactory<VoidARImageTarget, VoidARImageTarget.Factory>().FromComponentInNewPrefabResource(Setting.VoidARImageTargetPath);
            this.Container.BindFactory<VoidARVideoPlayer, VoidARVideoPlayer.Factory>().FromComponentInNewPrefabResource(Setting.VoidARVideoPlayerPath);
        }

        [Serializable]
        public class Settings
        {
            public string LookPresenterPath = "UI/LookPresenter";
            public string TargetBusinessUIViewPath = "UI/TargetBusinessUIView";
            public string TargetCommentUIViewPath = "UI/TargetCommentUIView";
            public string TargetPhotoUIViewPath = "UI/TargetPhotoUIView";
            public string VoidARVideoPlayerPath = "VoidAR/VoidARVideoPlayer";
            public string VoidARImageTargetPath = "VoidAR/VoidARImageTarget";
        }
    }
}
