// Working replacement for Zenject's DiContainer: bindings with a parent chain (project, then scene); constructor, field,
// property and [Inject] method injection (private and inherited members too); injected prefab copies; and the start
// (NonLazy, IInitializable) and end (IDisposable) of the context that owns it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Zenject
{
    public partial class DiContainer
    {
        private static readonly HashSet<Type> _building = new HashSet<Type>();
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
        private readonly HashSet<object> _pendingInject = new HashSet<object>();
        private readonly List<MonoBehaviour> _injectQueue = new List<MonoBehaviour>();
        private List<IInitializable> _initializables = new List<IInitializable>();
        private List<IDisposable> _disposables = new List<IDisposable>();
        private bool _disposed;
        internal readonly DiContainer Parent;
        internal Transform DefaultParent;
        internal int SceneHandle;
        internal string Name = "project";

        public DiContainer() : this(null) { }
        public DiContainer(DiContainer parentContainer)
        {
            Parent = parentContainer;
            Bind<DiContainer>().FromInstance(this);
        }

        // ----- binding -----
        public ConcreteIdBinder Bind<TContract>() { return Bind(typeof(TContract)); }
        public ConcreteIdBinder Bind(params Type[] contractTypes)
        {
            var binding = new Binding(this, contractTypes);
            _bindings.Add(binding);
            return new ConcreteIdBinder(binding);
        }
        public FromBinder BindInterfacesTo<T>() { return Bind(typeof(T).GetInterfaces()).To(typeof(T)); }
        public FromBinder BindInterfacesAndSelfTo<T>() { return Bind(typeof(T).GetInterfaces().Concat(new[] { typeof(T) }).ToArray()).To(typeof(T)); }
        internal void AddBinding(Binding binding) { _bindings.Add(binding); }

        // ----- resolving -----
        public T Resolve<T>() { return (T)Resolve(typeof(T)); }
        public object Resolve(Type contractType) { return Find(contractType, null, false, "Resolve<" + contractType.Name + ">()"); }
        public T ResolveId<T>(object identifier) { return (T)ResolveId(typeof(T), identifier); }
        public object ResolveId(Type contractType, object identifier) { return Find(contractType, identifier, false, "ResolveId<" + contractType.Name + ">()"); }
        public T TryResolve<T>() where T : class { return (T)TryResolve(typeof(T)); }
        public object TryResolve(Type contractType) { return Find(contractType, null, true, "TryResolve<" + contractType.Name + ">()"); }

        /// <summary>
        /// Only single bindings resolve here; Zenject also fills a List&lt;T&gt; from every
        /// matching binding.
        /// </summary>
        internal object Find(Type type, object id, bool optional, string forWhom)
        {
            for (var c = this; c != null; c = c.Parent)
            {
                var matches = c._bindings.Where(b => b.Matches(type, id)).ToList();
                if (matches.Count > 1)
                    throw new ZenjectException("Found " + matches.Count + " bindings for " + Describe(type, id) + " in the " + c.Name + " container while injecting " + forWhom + "; expected one");
                if (matches.Count == 1) return matches[0].Get(forWhom, new List<Arg>());
            }
            if (optional) return null;
            throw new ZenjectException("Unable to resolve " + Describe(type, id) + " while injecting " + forWhom + ": no binding in the " + Name + " container or its parents");
        }

        private static string Describe(Type type, object id) { return "'" + type.FullName + "'" + (id == null ? "" : " with Id '" + id + "'"); }

        internal object Single(Type concrete, Func<object> make)
        {
            if (_singles.TryGetValue(concrete, out var found)) return found;
            var made = make();
            _singles[concrete] = made;
            return made;
        }

        /// <summary>The AsSingle instance of a concrete type in this container (used by signal handlers).</summary>
        internal object SingleOf(Type concrete, string forWhom)
        {
            var binding = _bindings.FirstOrDefault(b => b.Scope == Scope.Single && b.Concrete == concrete);
            if (binding != null) return binding.Get(forWhom, new List<Arg>());
            return Single(concrete, () => Create(concrete, new List<Arg>(), forWhom));
        }

        // ----- creating and injecting -----
        public T Instantiate<T>() { return (T)Instantiate(typeof(T)); }
        public T Instantiate<T>(IEnumerable<object> extraArgs) { return (T)Instantiate(typeof(T), extraArgs); }
        public object Instantiate(Type concreteType) { return Instantiate(concreteType, null); }
        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs)
        {
            var args = (extraArgs ?? new object[0]).Select(a => new Arg(a.GetType(), a)).ToList();
            return Create(concreteType, args, "Instantiate<" + concreteType.Name + ">()");
        }

        public void Inject(object injectable) { InjectMembers(injectable, new List<Arg>(), injectable.GetType().Name); }

        internal object Create(Type type, List<Arg> args, string forWhom)
        {
            if (type.IsAbstract || type.IsInterface)
                throw new ZenjectException("Cannot instantiate " + type.FullName + ", an interface or abstract class, while injecting " + forWhom + ": bind it To a concrete class");
            if (typeof(Component).IsAssignableFrom(type))
                throw new ZenjectException("Cannot instantiate the component " + type.FullName + " with new, while injecting " + forWhom +
                    ": bind it FromNewComponentOnNewGameObject, FromComponentInNewPrefabResource or FromComponentInHierarchy");
            if (!_building.Add(type)) throw new ZenjectException("Circular dependency: " + type.FullName + " needs itself, while injecting " + forWhom);
            try
            {
                var ctor = InjectInfo.For(type).Constructor;
                object obj;
                if (ctor == null) obj = Activator.CreateInstance(type);
                else
                {
                    var values = ctor.GetParameters().Select(p => ResolveParameter(p, args, type.Name + " (constructor parameter '" + p.Name + "')")).ToArray();
                    obj = Call(ctor, null, values);
                }
                InjectMembers(obj, args, type.Name);
                return obj;
            }
            finally { _building.Remove(type); }
        }

        internal void InjectMembers(object obj, List<Arg> args, string who)
        {
            _pendingInject.Remove(obj);
            var info = InjectInfo.For(obj.GetType());
            foreach (var f in info.Fields)
            {
                var a = f.GetCustomAttribute<InjectAttribute>();
                var v = ResolveValue(f.FieldType, a.Id, a.Optional, args, who + " (field '" + f.Name + "')");
                if (v != null || !a.Optional) f.SetValue(obj, v);
            }
            foreach (var p in info.Properties)
            {
                var a = p.GetCustomAttribute<InjectAttribute>();
                var v = ResolveValue(p.PropertyType, a.Id, a.Optional, args, who + " (property '" + p.Name + "')");
                if (v != null || !a.Optional) p.SetValue(obj, v);
            }
            foreach (var m in info.Methods)
            {
                var values = m.GetParameters().Select(p => ResolveParameter(p, args, who + " (method " + m.Name + ", parameter '" + p.Name + "')")).ToArray();
                Call(m, obj, values);
            }
        }

        private object ResolveParameter(ParameterInfo p, List<Arg> args, string forWhom)
        {
            var a = p.GetCustomAttribute<InjectAttribute>();
            bool optional = (a != null && a.Optional) || p.IsOptional;
            var v = ResolveValue(p.ParameterType, a?.Id, optional, args, forWhom);
            return v == null && p.HasDefaultValue ? p.DefaultValue : v;
        }

        private object ResolveValue(Type type, object id, bool optional, List<Arg> args, string forWhom)
        {
            if (id == null)
            {
                int i = args.FindIndex(x => type.IsAssignableFrom(x.Type));
                if (i >= 0) { var v = args[i].Value; args.RemoveAt(i); return v; }
            }
            return Find(type, id, optional, forWhom);
        }

        /// <summary>Invokes a constructor or method, letting its own exception through unwrapped.</summary>
        internal static object Call(MethodBase m, object target, object[] values)
        {
            try { return m is ConstructorInfo c ? c.Invoke(values) : m.Invoke(target, values); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        // ----- game objects -----
        /// <summary>Every MonoBehaviour under the object, children first, except installers and contexts.</summary>
        internal static List<MonoBehaviour> Injectables(GameObject go)
        {
            var found = new List<MonoBehaviour>();
            foreach (Transform child in go.transform) found.AddRange(Injectables(child.gameObject));
            found.AddRange(go.GetComponents<MonoBehaviour>().Where(b => !(b is MonoInstaller || b is SceneContext || b is ProjectContext)));
            return found;
        }

        internal void InjectGameObject(GameObject go, List<Arg> args)
        {
            foreach (var b in Injectables(go)) InjectMembers(b, new List<Arg>(args), b.GetType().Name + " on '" + b.name + "'");
        }

        /// <summary>Scene objects are injected in a batch; one asked for earlier (FromComponentInHierarchy) is injected first.</summary>
        internal void QueueForInject(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (var b in behaviours) if (_pendingInject.Add(b)) _injectQueue.Add(b);
        }
        internal void FlushInjectQueue()
        {
            foreach (var b in _injectQueue)
                if (_pendingInject.Contains(b)) InjectMembers(b, new List<Arg>(), b.GetType().Name + " on '" + b.name + "'");
            _injectQueue.Clear();
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab) { return InstantiatePrefab(prefab, null); }
        public GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parentTransform)
        {
            return CopyPrefab(prefab, parentTransform ?? DefaultParent, null, new List<Arg>());
        }
        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab) { return InstantiatePrefabForComponent<T>(prefab, null); }
        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab, Transform parentTransform)
        {
            var copy = InstantiatePrefab(prefab, parentTransform);
            return (T)(object)ComponentOf(copy, typeof(T), "InstantiatePrefabForComponent<" + typeof(T).Name + ">");
        }

        /// <summary>Copies the prefab while it is inactive, injects the copy, then activates it (so Awake sees the injected members).</summary>
        internal GameObject CopyPrefab(UnityEngine.Object prefab, Transform parent, string name, List<Arg> args)
        {
            if (prefab == null) throw new ZenjectException("Cannot instantiate a null prefab");
            var source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (source == null) throw new ZenjectException("Cannot instantiate " + prefab + " as a prefab: it is not a GameObject or component");
            bool wasActive = source.activeSelf;
            source.SetActive(false);
            GameObject copy;
            try { copy = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)source, parent, false); }
            finally { source.SetActive(wasActive); }
            if (name != null) copy.name = name;
            if (parent == null && SceneHandle != 0) copy.sceneHandle = SceneHandle;
            InjectGameObject(copy, args);
            copy.SetActive(wasActive);
            return copy;
        }

        internal Component ComponentOf(GameObject go, Type type, string forWhom)
        {
            var c = go.GetComponentInChildren(type, true);
            if (c == null) throw new ZenjectException("The new object '" + go.name + "' has no component " + type.FullName + " (" + forWhom + ")");
            return c;
        }

        internal object NewComponentOnNewGameObject(Type type, string name, string group, List<Arg> args, string forWhom)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ZenjectException("FromNewComponentOnNewGameObject needs a concrete component type, not " + type.FullName + " (" + forWhom + ")");
            var go = NewObject(name ?? type.Name, GroupTransform(group));
            go.SetActive(false);
            var c = go.AddComponent(type);
            InjectMembers(c, new List<Arg>(args), type.Name + " on '" + go.name + "'");
            go.SetActive(true);
            return c;
        }

        private GameObject NewObject(string name, Transform parent)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            else if (SceneHandle != 0) go.sceneHandle = SceneHandle;
            return go;
        }

        /// <summary>UnderTransformGroup: the object of that name in this context's scene (or under its parent object), made if missing.</summary>
        internal Transform GroupTransform(string group)
        {
            if (group == null) return DefaultParent;
            if (DefaultParent != null) return DefaultParent.Find(group) ?? NewObject(group, DefaultParent).transform;
            var roots = Engine.RootObjects(SceneHandle);
            var found = roots.FirstOrDefault(r => r.name == group) ?? roots.SelectMany(r => Engine.Tree(r)).FirstOrDefault(g => g.name == group);
            return (found ?? NewObject(group, null)).transform;
        }

        internal Component FindInHierarchy(Type type, string forWhom)
        {
            var c = Engine.RootObjects(SceneHandle).Select(r => r.GetComponentInChildren(type, true)).FirstOrDefault(x => x != null)
                ?? Engine.LiveObjects().Select(g => g.GetComponent(type)).FirstOrDefault(x => x != null);
            if (c == null) throw new ZenjectException("FromComponentInHierarchy found no " + type.FullName + " in the scene, while injecting " + forWhom);
            if (_pendingInject.Contains(c)) InjectMembers(c, new List<Arg>(), type.Name + " on '" + c.name + "'");
            return c;
        }

        // ----- the context's start and end -----
        internal void RunInstallers(IEnumerable<MonoInstaller> installers)
        {
            foreach (var installer in installers.ToList())
            {
                installer.container = this;
                installer.InstallBindings();
            }
        }

        /// <summary>Hooks up the signal handlers, makes the NonLazy bindings and gathers the initializables and disposables.</summary>
        public void ResolveRoots()
        {
            AttachSignalHandlers();
            foreach (var b in _bindings.Where(b => b.NonLazy).ToList()) b.Get("the NonLazy binding of " + b.Concrete.Name, new List<Arg>());
            _initializables = Local<IInitializable>();
            _disposables = Local<IDisposable>();
        }

        private List<T> Local<T>()
        {
            return _bindings.Where(b => b.Contracts.Contains(typeof(T))).ToList()
                .Select(b => (T)b.Get("the " + typeof(T).Name + " list of the " + Name + " container", new List<Arg>())).Distinct().ToList();
        }

        internal void Initialize() { foreach (var i in _initializables) i.Initialize(); }

        internal void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            foreach (var d in _disposables)
            {
                try { d.Dispose(); } catch (Exception e) { Debug.LogException(e); }
            }
            DetachSignalHandlers();
        }
    }

    /// <summary>What a type asks to be injected: its constructor, then [Inject] fields, properties and methods, base class first.</summary>
    internal sealed class InjectInfo
    {
        private static readonly Dictionary<Type, InjectInfo> _cache = new Dictionary<Type, InjectInfo>();
        public ConstructorInfo Constructor;
        public readonly List<FieldInfo> Fields = new List<FieldInfo>();
        public readonly List<PropertyInfo> Properties = new List<PropertyInfo>();
        public readonly List<MethodInfo> Methods = new List<MethodInfo>();

        public static InjectInfo For(Type type)
        {
            if (_cache.TryGetValue(type, out var info)) return info;
            info = new InjectInfo();
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                if (t.Assembly != typeof(InjectInfo).Assembly) chain.Insert(0, t);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var t in chain)
            {
                info.Fields.AddRange(t.GetFields(flags).Where(f => f.IsDefined(typeof(InjectAttribute), true)));
                info.Properties.AddRange(t.GetProperties(flags).Where(p => p.IsDefined(typeof(InjectAttribute), true) && p.CanWrite));
                info.Methods.AddRange(t.GetMethods(flags).Where(m => m.IsDefined(typeof(InjectAttribute), true)));
            }
            if (!typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var publics = ctors.Where(c => c.IsPublic).ToArray();
                info.Constructor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true))
                    ?? (publics.Length > 0 ? publics : ctors).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            }
            return _cache[type] = info;
        }
    }
}
