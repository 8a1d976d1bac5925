// Stand-in for Vuforia's DataSet: Load reads the target names of a dataset file (its `<ImageTarget name="…"/>`
// elements; false for a missing or unreadable file); activating it makes one live object per target, named after it
// and carrying an ImageTargetBehaviour.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia
{
    public static class VuforiaUnity
    {
        public enum StorageType { STORAGE_APP, STORAGE_APPRESOURCE, STORAGE_ABSOLUTE }
    }

    public class DataSet
    {
        private static int _nextId;
        private readonly List<string> _targetNames = new List<string>();
        internal readonly List<TrackableBehaviour> Behaviours = new List<TrackableBehaviour>();
        internal bool Loaded { get; private set; }

        public bool Load(string path, VuforiaUnity.StorageType storageType)
        {
            if (storageType == VuforiaUnity.StorageType.STORAGE_APPRESOURCE) path = Path.Combine(Application.streamingAssetsPath, path);
            else if (storageType == VuforiaUnity.StorageType.STORAGE_APP) path = Path.Combine(Application.persistentDataPath, path);
            if (!File.Exists(path)) return false;
            List<string> names;
            try
            {
                names = XDocument.Load(path).Descendants("ImageTarget")
                    .Select(e => (string)e.Attribute("name")).Where(n => !string.IsNullOrEmpty(n)).ToList();
            }
            catch (XmlException) { return false; }
            _targetNames.Clear();
            _targetNames.AddRange(names);
            Loaded = true;
            return true;
        }

        internal void CreateBehaviours()
        {
            foreach (var name in _targetNames)
            {
                var behaviour = new GameObject(name).AddComponent<ImageTargetBehaviour>();
                behaviour.SetTarget(name, ++_nextId);
                Behaviours.Add(behaviour);
            }
        }
    }
}
