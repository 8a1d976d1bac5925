// Working replacement for Zenject 5's MonoMemoryPool: Spawn reuses a despawned item or makes a new one (as bound by
// BindMemoryPool) and activates it; Despawn deactivates it and keeps it for the next Spawn.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public class MonoMemoryPool<TValue> : IProductSource where TValue : Component
    {
        private readonly Stack<TValue> _inactive = new Stack<TValue>();
        private Binding _item;
        void IProductSource.Init(Binding product) { _item = product; }

        public TValue Spawn()
        {
            TValue item;
            if (_inactive.Count > 0) item = _inactive.Pop();
            else
            {
                if (_item == null) throw new ZenjectException(GetType().Name + " was not bound with BindMemoryPool");
                item = (TValue)_item.Get(GetType().Name + ".Spawn()", new List<Arg>());
                OnCreated(item);
            }
            OnSpawned(item);
            return item;
        }

        public void Despawn(TValue item)
        {
            if (_inactive.Contains(item)) throw new ZenjectException("Tried to return an item to the pool " + GetType().Name + " twice");
            OnDespawned(item);
            _inactive.Push(item);
        }

        protected virtual void OnCreated(TValue item) { item.gameObject.SetActive(false); }
        protected virtual void OnSpawned(TValue item) { item.gameObject.SetActive(true); }
        protected virtual void OnDespawned(TValue item) { item.gameObject.SetActive(false); }
    }

    public partial class DiContainer
    {
        public FromBinder BindMemoryPool<TItem, TPool>() where TItem : Component where TPool : MonoMemoryPool<TItem>
        {
            return new FromBinder(BindProductSource(typeof(TItem), typeof(TPool)));
        }
    }
}
