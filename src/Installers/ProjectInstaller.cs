/*
 * Registers the app-wide services: coroutine, command, native, persistence, manifest, trophy,
 * discover and game services, each as one shared instance. Only the native command receiver is
 * NonLazy, so it is created when the container starts even if nothing injects it. The others are
 * built on first resolve. DOTween is initialised at the end of InstallBindings, before any bound
 * object is constructed.
 */
using System;
using Zenject;
using DG.Tweening;
using UnityEngine;
using RENNOTIA.Town.Services;
using RENNOTIA.Town.Games;

namespace RENNOTIA.Town.Installers
{
    public class ProjectInstaller : MonoInstaller<ProjectInstaller>
    {
        public ProjectInstaller.Settings Setting;

        public override void InstallBindings()
        {
            this.InstallCoroutineService();
            this.InstallCommandService();
            this.InstallNativeService();
            this.InstallNativeCommandReceiver();
            this.InstallPersistenceService();
            this.InstallManifestService();
            this.InstallTrophyService();
            this.InstallDiscoverService();
            this.InstallGameService();
            DOTween.Init();
        }

        private void InstallCoroutineService()
        {
            // Bound to a fresh component on its own new GameObject, so the service is a
            // MonoBehaviour in the scene rather than a plain C# object.
            this.Container.Bind<CoroutineService>().ToSelf().FromNewComponentOnNewGameObject().AsSingle();
        }

        private void InstallNativeService()
        {
            // Android and iOS players get their native implementations; every other platform, the
            // editor included, gets NativeServiceSubstitute.
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                this.Container.Bind<INativeService>().To<NativeServiceAndroid>().AsSingle();
            }
            else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
                this.Container.Bind<INativeService>().To<NativeServiceIOS>().AsSingle();
            }
            else
            {
                this.Container.Bind<INativeService>().To<NativeServiceSubstitute>().AsSingle();
            }
        }

        private void InstallCommandService()
        {
            this.Container.Bind<ICommandService>().To<CommandService>().AsSingle();
        }

        private void InstallNativeCommandReceiver()
        {
            // The GameObject takes its name from Setting.NativeCommandReceiverName, so anything
            // that finds the receiver by name must use that same string.
            this.Container.Bind<NativeCommandReceiver>().ToSelf().FromNewComponentOnNewGameObject().WithGameObjectName(this.Setting.NativeCommandReceiverName).AsSingle().NonLazy();
        }
        
        private void InstallPersistenceService()
        {
            this.Container.Bind<IPersistenceService>().To<PersistenceService>().AsSingle();
        }

        private void InstallManifestService()
        {
            this.Container.Bind<IManifestService>().To<ManifestService>().AsSingle();
        }

        private void InstallTrophyService()
        {
            this.Container.Bind<ITrophyService>().To<TrophyService>().AsSingle();
        }

        private void InstallDiscoverService()
        {
            this.Container.Bind<IDiscoverService>().To<DiscoverService>().AsSingle();
        }

        private void InstallGameService()
        {
            this.Container.Bind<IGameService>().To<GameService>().AsSingle();
        }

        [Serializable]
        public class Settings
        {
            public string NativeCommandReceiverName = "NativeCommandReceiver";
        }
    }
}
