/*
 * Wires a game test scene: a platform-chosen AR service with its agent and scene camera, a
 * game-controller factory, a gyro tag service, a game test presenter, the main canvas and a test
 * controller taken from the scene.
 */
using Zenject;
using RENNOTIA.Town.Games;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.UI;
using RENNOTIA.Town.VoidAR;
using RENNOTIA.Town.Controllers;

namespace RENNOTIA.Town.Installers
{
    public class TestInstaller : MonoInstaller<TestInstaller>
    {
        public string GamePresenterPath = "UI/GameTestPresenter";
        public string GameUIRoot = "GameCanvas";

        public override void InstallBindings()
        {
            this.InstallAR();
            // Create takes a GameObject and returns an IGameController; the building itself is
            // handed to BundleGameControllerFactory.
            this.Container.BindFactory<UnityEngine.GameObject, IGameController, GameControllerFactory>().FromFactory<BundleGameControllerFactory>();
            this.Container.Bind<IGyroTagService>().To<GyroTagService>().AsSingle();
            // Instantiated once from the Resources prefab and placed under the object named by
            // GameUIRoot.
            this.Container.Bind<GameTestPresenter>().ToSelf().FromComponentInNewPrefabResource(GamePresenterPath).UnderTransformGroup(GameUIRoot).AsSingle();
            // Registered under the id Main, so only injection points asking for that id receive
            // this Canvas, which is taken from the scene.
            this.Container.Bind<UnityEngine.Canvas>().WithId("Main").FromComponentInHierarchy().AsSingle();
            this.Container.BindInterfacesAndSelfTo<TestController>().FromComponentInHierarchy().AsSingle();
        }

        private void InstallAR()
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                this.Container.Bind<IVoidARService>().To<VoidARServiceAndroid>().AsSingle();
            }
            else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                this.Container.Bind<IVoidARService>().To<VoidARServiceIOS>().AsSingle();
            }
            else
            {
                this.Container.Bind<IVoidARService>().To<VoidARServiceDefault>().AsSingle();
            }
            this.Container.Bind<VoidARAgent>().ToSelf().AsSingle();
            this.Container.Bind<VoidARCamera>().FromComponentInHierarchy().AsSingle();
        }
    }
}
