// Working replacement for Zenject's installers and contexts: ProjectContext (one container for the whole run),
// SceneContext (a child container per scene, injecting the scene's objects) and ZenjectSceneLoader.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        internal DiContainer container;
        protected DiContainer Container { get { return container; } }
        public virtual void InstallBindings() { }
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }

    /// <summary>The project container: made on first use on a DontDestroyOnLoad object "ProjectContext".</summary>
    public class ProjectContext : MonoBehaviour
    {
        private static ProjectContext _instance;
        private DiContainer _container;
        private bool _installed;

        public DiContainer Container { get { return _container; } }

        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("ProjectContext");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<ProjectContext>();
                    _instance._container = new DiContainer { DefaultParent = go.transform };
                }
                return _instance;
            }
        }

        /// <summary>Adds the installers (their Settings at their defaults), installs them, makes the NonLazy
        /// bindings and initializes the project's IInitializables, as the app's start does.</summary>
        public static ProjectContext Install(params Type[] monoInstallerTypes)
        {
            var context = Instance;
            if (context._installed) throw new ZenjectException("The ProjectContext is already installed; call ProjectContext.Reset() first");
            context._installed = true;
            var installers = monoInstallerTypes.Select(t =>
            {
                if (!typeof(MonoInstaller).IsAssignableFrom(t)) throw new ArgumentException(t.FullName + " is not a MonoInstaller");
                var installer = (MonoInstaller)context.gameObject.AddComponent(t);
                Placeholder.Fill(installer, Placeholder.Depth);
                return installer;
            }).ToList();
            context._container.RunInstallers(installers);
            context._container.ResolveRoots();
            context._container.Initialize();
            return context;
        }

        /// <summary>Disposes the project's IDisposables and destroys the context; the next use makes a new one.</summary>
        public static void Reset()
        {
            if (_instance != null) DestroyImmediate(_instance.gameObject);
            _instance = null;
        }

        private void OnDestroy()
        {
            _container?.Dispose();
            if (ReferenceEquals(_instance, this)) _instance = null;
        }
    }

    /// <summary>A scene's container, child of the project's: installs the installers on its object, injects the scene's
    /// objects in Awake, initializes in Start and disposes when the scene is unloaded.</summary>
    public class SceneContext : MonoBehaviour
    {
        private DiContainer _container;
        public DiContainer Container { get { return _container; } }

        private void Awake()
        {
            _container = new DiContainer(ProjectContext.Instance.Container)
            {
                SceneHandle = gameObject.sceneHandle,
                Name = "scene '" + SceneManager.GetActiveScene().name + "'"
            };
            _container.Bind<ZenjectSceneLoader>().AsSingle();
            _container.RunInstallers(GetComponents<MonoInstaller>());
            _container.QueueForInject(Engine.RootObjects(gameObject.sceneHandle).SelectMany(DiContainer.Injectables).ToList());
            _container.FlushInjectQueue();
            _container.ResolveRoots();
        }

        private void Start() { _container?.Initialize(); }

        private void OnDestroy() { _container?.Dispose(); }
    }

    public class ZenjectSceneLoader
    {
        public void LoadScene(string sceneName) { SceneManager.LoadScene(sceneName); }
        /// <summary>Null for a scene missing from the scene table, as Unity gives for one missing from the build.</summary>
        public AsyncOperation LoadSceneAsync(string sceneName) { return SceneManager.LoadSceneAsync(sceneName); }
    }
}
