/*
 * Sets up the Zenject bindings for the game scene. It binds the scene-loading signals with a
 * single SceneService, a platform-selected AR service together with its agent and the scene's AR
 * camera, and then the game pieces. Game controllers are built from prefabs through
 * GameControllerFactory, which delegates to BundleGameControllerFactory. The presenter is
 * instantiated from a Resources prefab under the UI root, and the Exit signal is routed to
 * GameController.HandleExitSignal.
 */
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Controllers;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.Presenters;
using RENNOTIA.Town.Services;
using static RENNOTIA.Town.Signals.GameSignals;
using static RENNOTIA.Town.Signals.SceneSignals;
using RENNOTIA.Town.UI;
using RENNOTIA.Town.VoidAR;
using UnityEngine;
using Zenject;

namespace RENNOTIA.Town.Installers
{
    /// <summary>
    /// 游戏场景安装类
    /// </summary>
    public class GameInstaller : MonoInstaller<GameInstaller>
    {
        /// <summary>
        /// 设置类
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            /// <summary>
            /// Name of the scene object that the presenter instance is placed under.
            /// </summary>
            public string UIRoot = "Canvas";
            /// <summary>
            /// Resources path of the presenter prefab, given without a file extension.
            /// </summary>
            public string GamePresenterPath = "UI/GamePresenter";
        }

        /// <summary>
        /// 安装器参数设置
        /// Inspector界面直接将设置值付给参数
        /// </summary>
        public Settings Setting;

        /// <summary>
        /// 依赖绑定
        /// </summary>
        public override void InstallBindings()
        {
            InstallSceneService();
            InstallVoidAR();
            InstallGame();
        }

        private void InstallGame()
        {
            // Exit must be declared before BindSignal routes it further down.
            Container.DeclareSignal<Exit>();
            // Code that injects GameControllerFactory gets a factory whose Create(prefab) calls
            // BundleGameControllerFactory.Create.
            Container.BindFactory<GameObject, IGameController, GameControllerFactory>()
                .FromFactory<BundleGameControllerFactory>();
            Container.Bind<IGamePresenter>().To<GamePresenter>()
                .FromComponentInNewPrefabResource(Setting.GamePresenterPath).UnderTransformGroup(Setting.UIRoot).AsSingle();
            Container.Bind<IGyroTagService>().To<GyroTagService>().AsSingle();
            Container.BindInterfacesAndSelfTo<GameController>().AsSingle();
            // Each firing of Exit resolves the single GameController and calls HandleExitSignal.
            Container.BindSignal<Exit>().To<GameController>(x => x.HandleExitSignal).AsSingle();
        }

        private void InstallVoidAR()
        {
            // Only the Android and iPhone players get platform-specific services; the editor and
            // every other platform fall back to VoidARServiceDefault.
            if (Application.platform == RuntimePlatform.Android)
            {
                Container.Bind<IVoidARService>().To<VoidARServiceAndroid>().AsSingle();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Container.Bind<IVoidARService>().To<VoidARServiceIOS>().AsSingle();
            }
            else
            {
                Container.Bind<IVoidARService>().To<VoidARServiceDefault>().AsSingle();
            }

            Container.Bind<VoidARAgent>().ToSelf().AsSingle();
            // Requires a VoidARCamera component somewhere in the loaded scene hierarchy.
            Container.Bind<VoidARCamera>().FromComponentInHierarchy().AsSingle();
        }

        private void InstallSceneService()
        {
            //声明信号
            Container.DeclareSignal<LoadStarted>();
            Container.DeclareSignal<LoadFinished>();
            Container.DeclareSignal<LoadProgressed>();
            Container.Bind<ISceneService>().To<SceneService>().AsSingle();
        }
    }
}
