/*
 * Each of the four payload-free signals, Exit, StartTracker, StopTracker and ToggleLight, calls
 * exactly one handler on the ScanController singleton. BindInterfacesAndSelfTo also registers that
 * controller under all its interfaces. The scan presenter must already exist in the scene. The
 * video presenter and item views are made from Resources prefabs at the paths in Setting.
 */
using System;
using Zenject;
using RENNOTIA.Town.Presenters;
using RENNOTIA.Town.Services;
using static RENNOTIA.Town.Signals.SceneSignals;
using RENNOTIA.Town.Controllers;
using static RENNOTIA.Town.Signals.ScanSignals;
using RENNOTIA.Town.Views;
using RENNOTIA.Town.Games;

namespace RENNOTIA.Town.Installers
{
    /// <summary>
    /// Scan scene installer: the scene's scan presenter, video presenter, tracker and light signals, and a pooled item view.
    /// </summary>
    public class ScanInstaller : MonoInstaller<ScanInstaller>
    {
        public ScanInstaller.Settings Setting;

        public override void InstallBindings()
        {
            this.InstallSceneService();
            this.Container.Bind<IScanPresenter>().To<ScanPresenter>().FromComponentInHierarchy().AsSingle();
            // Built once from the prefab at Setting.VideoPresenterPath, unlike the scan presenter
            // above, which is taken from the scene.
            this.Container.Bind<IVideoPresenter>().To<VideoPresenter>().FromComponentInNewPrefabResource(Setting.VideoPresenterPath).AsSingle();
            this.Container.DeclareSignal<Exit>();
            this.Container.DeclareSignal<StartTracker>();
            this.Container.DeclareSignal<StopTracker>();
            this.Container.DeclareSignal<ToggleLight>();
            this.Container.BindSignal<Exit>().To<ScanController>(x => x.HandleExitSignal).AsSingle();
            this.Container.BindSignal<StartTracker>().To<ScanController>(x => x.HandleStartTrackerSignal).AsSingle();
            this.Container.BindSignal<StopTracker>().To<ScanController>(x => x.HandleStopTrackerSignal).AsSingle();
            this.Container.BindSignal<ToggleLight>().To<ScanController>(x => x.HandleToggleLigthSignal).AsSingle();
            // A memory pool rather than a factory: despawned item views are reused, and a new
            // prefab instance is made only when the pool has no free view.
            this.Container.BindMemoryPool<InteractiveItemView, InteractiveItemView.Pool>().FromComponentInNewPrefabResource(Setting.InteractiveItemViewPath);
            this.Container.BindInterfacesAndSelfTo<ScanController>().AsSingle();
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
            public string InteractiveItemViewPath = "Views/InteractiveItemView";
            public string VideoPresenterPath = "Presenters/VideoPresenter";
        }
    }
}
