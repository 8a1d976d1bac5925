// Stand-in for Unity's UnityEvent and UnityAction: persistent (inspector) calls, a public method with no argument on
// an object of the prefab, then runtime listeners kept in order, called by Invoke. A copy made by Instantiate keeps
// only the persistent calls, aimed at the copy's own objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _calls = new List<Delegate>();
        private readonly List<KeyValuePair<Object, MethodInfo>> _persistent = new List<KeyValuePair<Object, MethodInfo>>();

        // A null listener is ignored; a listener added twice is called twice, as in Unity.
        protected void AddCall(Delegate call) { if (call != null) _calls.Add(call); }
        protected void RemoveCall(Delegate call) { _calls.RemoveAll(c => c.Equals(call)); }
        // Listeners added or removed while the event runs take effect from the next Invoke.
        protected Delegate[] Calls() { return _calls.ToArray(); }
        // Persistent calls run before the runtime listeners; one on a destroyed object is skipped, as in Unity.
        protected void InvokePersistent()
        {
            foreach (var call in _persistent.ToArray())
                if (call.Key) ((Action)Delegate.CreateDelegate(typeof(Action), call.Key, call.Value))();
        }

        public void RemoveAllListeners() { _calls.Clear(); }
        public int GetPersistentEventCount() { return _persistent.Count; }

        internal void AddPersistentCall(Object target, MethodInfo method) { _persistent.Add(new KeyValuePair<Object, MethodInfo>(target, method)); }

        internal UnityEventBase CopyFor(Dictionary<Object, Object> copies)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var call in _persistent)
                copy.AddPersistentCall(copies.TryGetValue(call.Key, out var mine) ? mine : call.Key, call.Value);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction call in Calls()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokePersistent(); foreach (UnityAction<T0> call in Calls()) call(arg0); }
    }
}
