// Working replacement for Zenject 5's factories: BindFactory binds the factory class (one per container), and its
// Create makes a product the way the binding says (new and injected, an injected prefab copy, or a sub-factory).
using System.Collections.Generic;

namespace Zenject
{
    public interface IFactory<TValue> { TValue Create(); }
    public interface IFactory<TParam1, TValue> { TValue Create(TParam1 param); }

    /// <summary>Given, by the container, the binding that makes the factory's products or the pool's items.</summary>
    internal interface IProductSource { void Init(Binding product); }

    public class Factory<TValue> : IFactory<TValue>, IProductSource
    {
        private Binding _product;
        void IProductSource.Init(Binding product) { _product = product; }

        public virtual TValue Create()
        {
            if (_product == null) throw new ZenjectException(GetType().Name + " was not bound with BindFactory");
            return (TValue)_product.Get(GetType().Name + ".Create()", new List<Arg>());
        }
    }

    public class Factory<TParam1, TValue> : IFactory<TParam1, TValue>, IProductSource
    {
        private Binding _product;
        void IProductSource.Init(Binding product) { _product = product; }

        public virtual TValue Create(TParam1 param)
        {
            if (_product == null) throw new ZenjectException(GetType().Name + " was not bound with BindFactory");
            return (TValue)_product.Get(GetType().Name + ".Create()", new List<Arg> { new Arg(typeof(TParam1), param) });
        }
    }

    public partial class DiContainer
    {
        public FactoryFromBinder BindFactory<TValue, TFactory>() where TFactory : Factory<TValue>
        {
            return new FactoryFromBinder(BindProductSource(typeof(TValue), typeof(TFactory)));
        }

        public FactoryFromBinder BindFactory<TParam1, TValue, TFactory>() where TFactory : Factory<TParam1, TValue>
        {
            return new FactoryFromBinder(BindProductSource(typeof(TValue), typeof(TFactory)));
        }

        /// <summary>Binds the factory (or pool) class AsCached, and returns the unlisted binding of its products.</summary>
        internal Binding BindProductSource(System.Type productType, System.Type sourceType)
        {
            var product = new Binding(this, new[] { productType });
            AddBinding(new Binding(this, new[] { sourceType })
            {
                Source = Source.Method,
                Scope = Scope.Cached,
                Method = c =>
                {
                    var source = (IProductSource)c.Create(sourceType, new List<Arg>(), sourceType.Name);
                    source.Init(product);
                    return source;
                }
            });
            return product;
        }
    }
}
