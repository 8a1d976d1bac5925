// Stand-in for Unity's Resources and AssetBundle: Resources gives placeholders; a bundle file is a small text file
// naming the full type of its root component (then, a line each, parts of the prefab with their components and
// values: PrefabData), and its mainAsset is a placeholder carrying that component.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = path + "|" + systemTypeInstance.FullName;
            if (!_cache.TryGetValue(key, out var asset) || asset == null)
                _cache[key] = asset = Placeholder.CreateAsset(systemTypeInstance, Path.GetFileName(path));
            return asset;
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(GameObject)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type) }; }
        /// <summary>
        /// Always empty in this stub, unlike Unity, which returns the assets at that path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } public Object[] allAssets { get { return new[] { asset }; } } }

    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> _loaded = new List<AssetBundle>();
        private string _path;
        public Object mainAsset { get; private set; }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            if (_loaded.Any(b => b._path == path))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var lines = File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            // The first line names the root component (with its values); further lines describe the prefab's parts.
            var parts = lines.Take(1).Select(l => "=" + l).Concat(lines.Skip(1)).Select(PrefabData.Parse).ToList();
            var type = parts.FirstOrDefault()?.Components.FirstOrDefault();
            if (type == null) Debug.LogError("The AssetBundle '" + path + "' names an unknown root component: " + lines.FirstOrDefault());
            var bundle = new AssetBundle { _path = path, name = Path.GetFileName(path) };
            var root = type == null ? new GameObject(bundle.name, true) : Placeholder.Create(type, parts);
            bundle.mainAsset = root;
            _loaded.Add(bundle);
            return bundle;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest();
            int frame = Time.frameCount;
            request.check = () => Time.frameCount > frame;
            request.onDone = () => request.assetBundle = LoadFromFile(path);
            return request;
        }
        /// <summary>
        /// Always null here, unlike Unity, which loads a bundle from the bytes.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return null; }

        public T LoadAsset<T>(string name) where T : Object { return mainAsset as T ?? (mainAsset as GameObject)?.GetComponent<T>(); }
        /// <summary>
        /// The name is ignored: the stub always returns the main asset, where Unity gives the named
        /// asset or null.
        /// </summary>
        public Object LoadAsset(string name) { return mainAsset; }
        public Object LoadAsset(string name, Type type) { return mainAsset; }
        public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest { asset = mainAsset }; }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return new AssetBundleRequest { asset = mainAsset }; }
        public Object[] LoadAllAssets() { return new[] { mainAsset }; }
        public T[] LoadAllAssets<T>() where T : Object { return mainAsset is T t ? new[] { t } : new T[0]; }
        public string[] GetAllAssetNames() { return new[] { mainAsset.name }; }
        public void Unload(bool unloadAllLoadedObjects)
        {
            _loaded.Remove(this);
            if (unloadAllLoadedObjects && mainAsset != null) mainAsset.OnEngineDestroy();
        }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in _loaded.ToList()) b.Unload(unloadAllObjects); }
    }
}
