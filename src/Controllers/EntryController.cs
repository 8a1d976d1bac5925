/*
 * Sets up the entry scene. Zenject supplies five command handlers, each picked by its CommandCode
 * id, and Initialize registers each with the command service under that same code before showing
 * the native Home view with the scene service's source data. Dispose unregisters the same five
 * codes. Adding a command means changing the constructor, RegisterCommandHandlers and Dispose
 * together.
 */
using System;
using UnityEngine;
using Zenject;
using RENNOTIA.Town.Common;
using RENNOTIA.Town.Services;

namespace RENNOTIA.Town.Controllers
{
    public class EntryController : IInitializable, IDisposable
    {
        private ICommandService _commandService;
        private ICommandHandler _loadScanHandler;
        private ICommandHandler _loadPhotoHandler;
        private ICommandHandler _loadLookHandler;
        private ICommandHandler _loadGameHandler;
        private ICommandHandler _addTrophyHandler;

        private INativeService _nativeService;
        private ISceneService _sceneService;

        public EntryController(ICommandService commandService,
            INativeService nativeService,
            ISceneService sceneService,
            [Inject(Id = CommandCode.LoadScan)] ICommandHandler loadScanHandler,
            [Inject(Id = CommandCode.LoadPhoto)] ICommandHandler loadPhotoHandler,
            [Inject(Id = CommandCode.LoadLook)] ICommandHandler loadLookHandler,
            [Inject(Id = CommandCode.LoadGame)] ICommandHandler loadGameHandler,
            [Inject(Id = CommandCode.AddTrophy)] ICommandHandler addTrophyHandler)
        {
            _commandService = commandService;
            _nativeService = nativeService;
            _sceneService = sceneService;
            _loadScanHandler = loadScanHandler;
            _loadPhotoHandler = loadPhotoHandler;
            _loadLookHandler = loadLookHandler;
            _loadGameHandler = loadGameHandler;
            _addTrophyHandler = addTrophyHandler;
        }

        public void Initialize()
        {
            RegisterCommandHandlers();
            _nativeService.ShowNativeView(NativeViewType.Home, _sceneService.SourceData);
            // Makes Unity report gyro and other sensor values relative to the current screen
            // orientation, which affects every later gyro reader.
            Input.compensateSensors = true;
        }

        private void RegisterCommandHandlers()
        {
            // Each code here must match the Inject id of the handler passed with it, or commands
            // reach the wrong handler.
            _commandService.Register(CommandCode.LoadScan, _loadScanHandler);
            _commandService.Register(CommandCode.LoadPhoto, _loadPhotoHandler);
            _commandService.Register(CommandCode.LoadLook, _loadLookHandler);
            _commandService.Register(CommandCode.LoadGame, _loadGameHandler);
            _commandService.Register(CommandCode.AddTrophy, _addTrophyHandler);
        }

        public void Dispose()
        {
            _commandService.Unregister(CommandCode.LoadScan);
            _commandService.Unregister(CommandCode.LoadPhoto);
            _commandService.Unregister(CommandCode.LoadLook);
            _commandService.Unregister(CommandCode.LoadGame);
            _commandService.Unregister(CommandCode.AddTrophy);
        }
    }
}
