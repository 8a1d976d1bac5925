// Stand-in for Unity's GameObject: components, active state, tags, layers, Find and SendMessage over a real hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public partial class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();
        private bool _activeSelf = true;
        internal int sceneHandle;
        internal bool IsAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            IsAsset = asset;
            // Every object, including one made by a script, gets a RectTransform here, unlike
            // Unity, where a plain GameObject gets a Transform.
            var t = new RectTransform();
            t.Attach(this);
            ComponentList.Add(t);
            if (!asset) { sceneHandle = Engine.CurrentSceneHandle; Engine.AddRoot(this); }
        }

        public Transform transform { get { return (Transform)ComponentList[0]; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return _activeSelf; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        internal bool IsLive
        {
            get
            {
                var root = transform.root.gameObject;
                return !root.IsAsset && !root.destroyed && Engine.IsRoot(root);
            }
        }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (!IsLive || wasActive == activeInHierarchy) return;
            if (value) Engine.Activate(this); else Engine.Deactivate(this);
        }

        /// <summary>Marks the object active without waking it (a scene's objects are all active before the first Awake).</summary>
        internal void MarkActive() { _activeSelf = true; }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            ComponentList.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null && !r.IsAbstract) AddComponent(r);
            if (IsLive && activeInHierarchy) Engine.Wake(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return ComponentList.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return ComponentList.FirstOrDefault(c => c.GetType().Name == type); }
        public Component[] GetComponents(Type type) { return ComponentList.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }
        private static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform) Collect(child.gameObject, type, includeInactive, found);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component GetComponentInParent(Type type)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        /// <summary>
        /// includeInactive is ignored and inactive parents are still searched, unlike Unity, which
        /// skips components on inactive objects unless the flag is true.
        /// </summary>
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            for (var t = transform; t != null; t = t.parent) found.AddRange(t.gameObject.GetComponents(type));
            return found.ToArray();
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in ComponentList.OfType<MonoBehaviour>().ToList())
                received |= Engine.CallMessage(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        /// <summary>
        /// options is ignored and each level is sent with DontRequireReceiver, so no error is
        /// logged when nothing receives the message, unlike Unity with RequireReceiver.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (var t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// options is ignored and no error is logged when nothing receives the call, unlike Unity
        /// with RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in GetComponentsInChildren<MonoBehaviour>()) Engine.CallMessage(c, methodName, parameter);
        }

        public static GameObject Find(string name)
        {
            foreach (var root in Engine.LiveObjects().Where(g => g.transform.parent == null))
            {
                if (!root.activeInHierarchy) continue;
                // A leading slash only matches a root whose name equals the rest of the string, so
                // a rooted path such as "/A/B" finds nothing, unlike Unity, which follows the path
                // down from that root.
                if (name.StartsWith("/")) { if (name.Substring(1) == root.name) return root; continue; }
                if (root.name == name) return root;
                var found = FindActive(root.transform, name);
                if (found != null) return found;
            }
            return null;
        }
        private static GameObject FindActive(Transform t, string name)
        {
            if (name.Contains("/"))
            {
                var hit = t.Find(name);
                if (hit != null && hit.gameObject.activeInHierarchy) return hit.gameObject;
            }
            foreach (Transform child in t)
            {
                if (!child.gameObject.activeSelf) continue;
                if (child.name == name) return child.gameObject;
                var hit = FindActive(child, name);
                if (hit != null) return hit;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        /// <summary>
        /// A tag that was never defined yields an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.LiveObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Only a MeshFilter and a MeshRenderer are added, with no mesh assigned and no
            // collider, unlike Unity, which gives each primitive its mesh and a collider.
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            return go;
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, true);
            copy.tag = tag; copy.layer = layer; copy._activeSelf = _activeSelf;
            map[this] = copy;
            var t = copy.transform;
            t.localPosition = transform.localPosition; t.localRotation = transform.localRotation; t.localScale = transform.localScale;
            ((RectTransform)transform).CopyTo((RectTransform)t);
            map[transform] = t;
            foreach (var c in ComponentList.Skip(1))
            {
                if (c.destroyed) continue;
                var cc = (Component)c.CloneObject();
                cc.Attach(copy);
                cc.ResetEngineState();
                copy.ComponentList.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform)
                child.gameObject.CloneTree(map).transform.SetParent(t, false);
            copy.IsAsset = false;
            return copy;
        }

        internal void MakeLive(int scene)
        {
            if (transform.parent == null) { sceneHandle = scene; Engine.AddRoot(this); }
            if (activeInHierarchy) Engine.Activate(this);
        }
    }
}
