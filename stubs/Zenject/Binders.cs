// Working replacement for Zenject's bindings and fluent binders: Bind<T>().WithId(id).To<C>().FromX().AsSingle().NonLazy().
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    internal enum Scope { Transient, Single, Cached }
    internal enum Source { New, Instance, NewGameObject, PrefabResource, Hierarchy, SubFactory, Method }

    internal struct Arg
    {
        public Type Type;
        public object Value;
        public Arg(Type type, object value) { Type = type; Value = value; }
    }

    /// <summary>One Bind statement: its contracts, id, how the instance is made and how long it is kept.</summary>
    internal sealed class Binding
    {
        public readonly DiContainer Container;
        public readonly Type[] Contracts;
        public object Id;
        public Type Concrete;
        public Source Source;
        public object Instance;
        public string GameObjectName, GroupName, Path;
        public Type SubFactoryType;
        public Func<DiContainer, object> Method;
        public Scope Scope;
        public bool NonLazy;
        private object _cached, _subFactory;
        private bool _hasCached;

        public Binding(DiContainer container, Type[] contracts)
        {
            Container = container;
            Contracts = contracts;
            Concrete = contracts.Length > 0 ? contracts[0] : null;
        }

        public bool Matches(Type contract, object id) { return Array.IndexOf(Contracts, contract) >= 0 && Equals(Id, id); }

        public object Get(string forWhom, List<Arg> args)
        {
            if (Scope == Scope.Cached)
            {
                if (!_hasCached) { _cached = Make(forWhom, args); _hasCached = true; }
                return _cached;
            }
            if (Scope == Scope.Single && Source != Source.Instance) return Container.Single(Concrete, () => Make(forWhom, args));
            return Make(forWhom, args);
        }

        private object Make(string forWhom, List<Arg> args)
        {
            var c = Container;
            switch (Source)
            {
                case Source.Instance: return Instance;
                case Source.NewGameObject: return c.NewComponentOnNewGameObject(Concrete, GameObjectName, GroupName, args, forWhom);
                case Source.PrefabResource:
                    var copy = c.CopyPrefab(Prefab(), c.GroupTransform(GroupName), GameObjectName, args);
                    return c.ComponentOf(copy, Concrete, forWhom);
                case Source.Hierarchy: return c.FindInHierarchy(Concrete, forWhom);
                case Source.SubFactory: return CallSubFactory(forWhom, args);
                case Source.Method: return Method(c);
                default: return c.Create(Concrete, new List<Arg>(args), forWhom);
            }
        }

        /// <summary>The Resources placeholder at Path, carrying the bound component (as the real prefab would).</summary>
        private GameObject Prefab()
        {
            var prefab = (GameObject)Resources.Load(Path, typeof(GameObject));
            // Zenject fails when the prefab it loads lacks the bound component; this stub instead
            // adds that component to the loaded placeholder itself and fills it, so every copy
            // made from it carries one.
            if (prefab.GetComponent(Concrete) == null)
            {
                if (Concrete.IsAbstract) throw new ZenjectException("FromComponentInNewPrefabResource(\"" + Path + "\") needs a concrete component type, not " + Concrete.Name);
                Placeholder.Fill(prefab.AddComponent(Concrete), Placeholder.Depth);
            }
            return prefab;
        }

        private object CallSubFactory(string forWhom, List<Arg> args)
        {
            if (_subFactory == null) _subFactory = Container.Create(SubFactoryType, new List<Arg>(), "FromFactory<" + SubFactoryType.Name + "> for " + forWhom);
            foreach (var i in SubFactoryType.GetInterfaces())
            {
                if (!i.IsGenericType || !i.Name.StartsWith("IFactory`")) continue;
                var create = i.GetMethod("Create");
                if (create.GetParameters().Length != args.Count) continue;
                var values = new object[args.Count];
                for (int k = 0; k < values.Length; k++) values[k] = args[k].Value;
                return DiContainer.Call(create, _subFactory, values);
            }
            throw new ZenjectException(SubFactoryType.Name + " implements no IFactory with " + args.Count + " parameter(s) (" + forWhom + ")");
        }
    }

    public class NonLazyBinder
    {
        internal readonly Binding Binding;
        internal NonLazyBinder(Binding binding) { Binding = binding; }
        public void NonLazy() { Binding.NonLazy = true; }
    }

    public class ScopeBinder : NonLazyBinder
    {
        internal ScopeBinder(Binding binding) : base(binding) { }
        /// <summary>
        /// These scope calls lead on only to NonLazy here, whereas in Zenject a scope can still be
        /// followed by conditions such as WhenInjectedInto or by arguments.
        /// </summary>
        public NonLazyBinder AsSingle() { Binding.Scope = Scope.Single; return this; }
        public NonLazyBinder AsCached() { Binding.Scope = Scope.Cached; return this; }
        public NonLazyBinder AsTransient() { Binding.Scope = Scope.Transient; return this; }
    }

    public class GameObjectBinder : ScopeBinder
    {
        internal GameObjectBinder(Binding binding) : base(binding) { }
        public GameObjectBinder WithGameObjectName(string gameObjectName) { Binding.GameObjectName = gameObjectName; return this; }
        public ScopeBinder UnderTransformGroup(string transformGroupname) { Binding.GroupName = transformGroupname; return this; }
    }

    public class FromBinder : ScopeBinder
    {
        internal FromBinder(Binding binding) : base(binding) { }
        public ScopeBinder FromInstance(object instance) { Binding.Source = Source.Instance; Binding.Instance = instance; return this; }
        public GameObjectBinder FromNewComponentOnNewGameObject() { Binding.Source = Source.NewGameObject; return new GameObjectBinder(Binding); }
        public GameObjectBinder FromComponentInNewPrefabResource(string resourcePath)
        {
            Binding.Source = Source.PrefabResource;
            Binding.Path = resourcePath;
            return new GameObjectBinder(Binding);
        }
        public ScopeBinder FromComponentInHierarchy() { Binding.Source = Source.Hierarchy; return this; }
    }

    public class ConcreteBinder : FromBinder
    {
        internal ConcreteBinder(Binding binding) : base(binding) { }
        public FromBinder To<TConcrete>() { return To(typeof(TConcrete)); }
        public FromBinder To(Type concreteType) { Binding.Concrete = concreteType; return this; }
        public FromBinder ToSelf() { return this; }
    }

    public class ConcreteIdBinder : ConcreteBinder
    {
        internal ConcreteIdBinder(Binding binding) : base(binding) { }
        public ConcreteBinder WithId(object identifier) { Binding.Id = identifier; return this; }
    }

    /// <summary>BindFactory's binder: it sets how the factory makes each product.</summary>
    public class FactoryFromBinder : FromBinder
    {
        internal FactoryFromBinder(Binding product) : base(product) { }
        public ScopeBinder FromFactory<TSubFactory>()
        {
            Binding.Source = Source.SubFactory;
            Binding.SubFactoryType = typeof(TSubFactory);
            return this;
        }
    }
}
