// Stand-in for Unity's SceneManager: a scene is a list of root objects, each a name and its components, from the
// table that the host (or a test) registers; a scene missing from the table is logged as Unity does for one
// missing from the build. Objects are created inactive, then all made active, then woken in the table's order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handleValue;
        public string name { get; internal set; }
        public int handle { get { return handleValue; } }
        public bool isLoaded { get { return handleValue != 0; } }
        public int buildIndex { get { return SceneManager.Names.IndexOf(name); } }
        public bool IsValid() { return handleValue != 0; }
        public GameObject[] GetRootGameObjects() { return Engine.RootObjects(handleValue); }
    }

    public sealed class SceneObject
    {
        public string Name;
        public Type[] Components;
        /// <summary>The scene's serialized data for this object, set before anything in the scene wakes.</summary>
        public Action<GameObject> Setup;
        public SceneObject(string name, params Type[] components) { Name = name; Components = components; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, SceneObject[]> _table = new Dictionary<string, SceneObject[]>();
        internal static readonly List<string> Names = new List<string>();
        private static Scene _active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static void Register(string name, params SceneObject[] objects)
        {
            if (!Names.Contains(name)) Names.Add(name);
            _table[name] = objects;
        }

        public static Scene GetActiveScene() { return _active; }
        public static int sceneCount { get { return _active.isLoaded ? 1 : 0; } }
        public static int sceneCountInBuildSettings { get { return Names.Count; } }

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!_table.TryGetValue(name, out var objects))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (mode == LoadSceneMode.Single && _active.isLoaded)
            {
                var old = _active;
                foreach (var root in Engine.RootObjects(old.handle)) Engine.DestroyNow(root);
                sceneUnloaded?.Invoke(old);
            }
            var scene = new Scene { name = name, handleValue = Engine.NewScene() };
            _active = scene;
            var created = objects.Select(o =>
            {
                var go = Placeholder.CreateInScene(o.Name, o.Components);
                o.Setup?.Invoke(go);
                return go;
            }).ToList();
            foreach (var go in created) go.MarkActive();
            foreach (var go in created) Engine.Activate(go);
            sceneLoaded?.Invoke(scene, mode);
        }

        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            if (!_table.ContainsKey(name)) { LoadScene(name, mode); return null; }
            bool loaded = false;
            var op = new AsyncOperation { check = () => loaded };
            Engine.NextFrame(() => { LoadScene(name, mode); loaded = true; });
            return op;
        }
    }
}
