/*
 * Sets up the Zenject bindings for the entry scene. These are the scene-loading signals with a
 * single SceneService, one single handler per command code (each bound to ICommandHandler with
 * that code as its id), and EntryController bound to its interfaces and its own type. Settings is
 * an empty inspector-serialised class, and nothing here reads it.
 */
using System;
using RENNOTIA.Town.Controllers;
using RENNOTIA.Town.Presenters;
using RENNOTIA.Town.Services;
using static RENNOTIA.Town.Signals.ScanSignals;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Handlers;
using Zenject;
using static RENNOTIA.Town.Signals.SceneSignals;
using UnityEngine;

namespace RENNOTIA.Town.Installers
{
    /// <summary>
    /// 入口控制器依赖注入安装器
    /// 声明Controller
    /// 初始化参数
    /// </summary>
    public class EntryInstaller : MonoInstaller<EntryInstaller>
    {
        /// <summary>
        /// 初始化参数设置类
        /// </summary>
        [Serializable]
        public class Settings
        {
            
        }
        
        /// <summary>
        /// 安装器参数设置
        /// Inspector界面直接将设置值付给参数
        /// </summary>
        public Settings Setting;

        /// <summary>
        /// 将类对应的实例绑定到抽象类或接口标识的提供器上
        /// 在编辑器中场景启动后就自动执行，此时控制器Controller被创建
        /// 将Controller绑定，需要由Controller的创建者创建
        /// 
        /// </summary>
        public override void InstallBindings()
        {
            // InstallSceneService declares its signals before it binds the service, since a bound
            // object can be injected only with signals that have already been declared.
            InstallSceneService();
            InstallCommandHandlers();
            InstallSceneController();
        }



        private void InstallSceneService()
        {
            //信号声明需要在绑定前，否则不能为绑定对象注入信号
            Container.DeclareSignal<LoadStarted>();
            Container.DeclareSignal<LoadFinished>();
            Container.DeclareSignal<LoadProgressed>();
            // AsSingle gives one SceneService per container, shared by every handler that asks for
            // ISceneService.
            Container.Bind<ISceneService>().To<SceneService>().AsSingle();
        }

        /// <summary>
        /// Handlers are resolved by id; for example, injecting ICommandHandler with id
        /// CommandCode.LoadGame yields the single LoadGameHandler, so each id needs exactly one
        /// binding.
        /// </summary>
        private void InstallCommandHandlers()
        {
            //加载识别场景处理
            Container.Bind<ICommandHandler>().WithId(CommandCode.LoadScan).To<LoadScanHandler>().AsSingle();
            //加载图片识别处理
            Container.Bind<ICommandHandler>().WithId(CommandCode.LoadPhoto).To<LoadPhotoHandler>().AsSingle();
            //加载看处理
            Container.Bind<ICommandHandler>().WithId(CommandCode.LoadLook).To<LoadLookHandler>().AsSingle();
            //加载游戏处理
            Container.Bind<ICommandHandler>().WithId(CommandCode.LoadGame).To<LoadGameHandler>().AsSingle();
            //添加奖杯处理
            Container.Bind<ICommandHandler>().WithId(CommandCode.AddTrophy).To<AddTrophyHandler>().AsSingle();
        }
        
        private void InstallSceneController()
        {
            // Binding to its interfaces lets Zenject run any IInitializable or IDisposable it
            // implements at scene start and end, and binding to self lets it be injected by its
            // own type.
            Container.BindInterfacesAndSelfTo<EntryController>().AsSingle();
            
        }
    }
}
