// Working replacement for Zenject 5's signals: a signal is declared in a container (seen by its child containers), fired
// synchronously to its listeners; BindSignal calls a method of the handler's AsSingle instance while the context lives.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public interface ISignal { }

    public abstract class Signal<TDerived> : ISignal
    {
        private readonly List<Action> _listeners = new List<Action>();
        public void Listen(Action listener) { _listeners.Add(listener); }
        public void Unlisten(Action listener) { _listeners.Remove(listener); }
        public void Fire() { foreach (var l in _listeners.ToArray()) l(); }
    }

    public abstract class Signal<TDerived, TParam1> : ISignal
    {
        private readonly List<Action<TParam1>> _listeners = new List<Action<TParam1>>();
        public void Listen(Action<TParam1> listener) { _listeners.Add(listener); }
        public void Unlisten(Action<TParam1> listener) { _listeners.Remove(listener); }
        public void Fire(TParam1 p1) { foreach (var l in _listeners.ToArray()) l(p1); }
    }

    public abstract class Signal<TDerived, TParam1, TParam2> : ISignal
    {
        private readonly List<Action<TParam1, TParam2>> _listeners = new List<Action<TParam1, TParam2>>();
        public void Listen(Action<TParam1, TParam2> listener) { _listeners.Add(listener); }
        public void Unlisten(Action<TParam1, TParam2> listener) { _listeners.Remove(listener); }
        public void Fire(TParam1 p1, TParam2 p2) { foreach (var l in _listeners.ToArray()) l(p1, p2); }
    }

    /// <summary>A BindSignal handler: listens from the context's start to its end.</summary>
    internal sealed class SignalHandler
    {
        public Type SignalType;
        public Action<object> Listen, Unlisten;
        public object Signal;
    }

    public sealed class SignalHandlerBinder
    {
        private readonly DiContainer _container;
        private readonly Type _handlerType;
        internal SignalHandlerBinder(DiContainer container, Type handlerType) { _container = container; _handlerType = handlerType; }
        /// <summary>
        /// AsSingle does nothing in this stub. Whether or not it is called, Target takes the
        /// handler from SingleOf, the container's one instance of that type. In Zenject, this call
        /// is what gives the handler the single scope.
        /// </summary>
        public void AsSingle() { }
        internal object Target() { return _container.SingleOf(_handlerType, "the " + _handlerType.Name + " signal handler"); }
    }

    public sealed class SignalBinder<TSignal> where TSignal : Signal<TSignal>
    {
        private readonly DiContainer _container;
        internal SignalBinder(DiContainer container) { _container = container; }
        public SignalHandlerBinder To<THandler>(Func<THandler, Action> method)
        {
            var binder = new SignalHandlerBinder(_container, typeof(THandler));
            Action listener = () => method((THandler)binder.Target())();
            _container.AddSignalHandler(typeof(TSignal), s => ((TSignal)s).Listen(listener), s => ((TSignal)s).Unlisten(listener));
            return binder;
        }
    }

    public sealed class SignalBinder<TParam1, TSignal> where TSignal : Signal<TSignal, TParam1>
    {
        private readonly DiContainer _container;
        internal SignalBinder(DiContainer container) { _container = container; }
        public SignalHandlerBinder To<THandler>(Func<THandler, Action<TParam1>> method)
        {
            var binder = new SignalHandlerBinder(_container, typeof(THandler));
            Action<TParam1> listener = p1 => method((THandler)binder.Target())(p1);
            _container.AddSignalHandler(typeof(TSignal), s => ((TSignal)s).Listen(listener), s => ((TSignal)s).Unlisten(listener));
            return binder;
        }
    }

    public sealed class SignalBinder<TParam1, TParam2, TSignal> where TSignal : Signal<TSignal, TParam1, TParam2>
    {
        private readonly DiContainer _container;
        internal SignalBinder(DiContainer container) { _container = container; }
        public SignalHandlerBinder To<THandler>(Func<THandler, Action<TParam1, TParam2>> method)
        {
            var binder = new SignalHandlerBinder(_container, typeof(THandler));
            Action<TParam1, TParam2> listener = (p1, p2) => method((THandler)binder.Target())(p1, p2);
            _container.AddSignalHandler(typeof(TSignal), s => ((TSignal)s).Listen(listener), s => ((TSignal)s).Unlisten(listener));
            return binder;
        }
    }

    public partial class DiContainer
    {
        private readonly List<SignalHandler> _signalHandlers = new List<SignalHandler>();

        public void DeclareSignal<TSignal>() where TSignal : ISignal { Bind<TSignal>().AsCached(); }

        public SignalBinder<TSignal> BindSignal<TSignal>() where TSignal : Signal<TSignal> { return new SignalBinder<TSignal>(this); }
        public SignalBinder<TParam1, TSignal> BindSignal<TParam1, TSignal>() where TSignal : Signal<TSignal, TParam1> { return new SignalBinder<TParam1, TSignal>(this); }
        public SignalBinder<TParam1, TParam2, TSignal> BindSignal<TParam1, TParam2, TSignal>() where TSignal : Signal<TSignal, TParam1, TParam2>
        {
            return new SignalBinder<TParam1, TParam2, TSignal>(this);
        }

        internal void AddSignalHandler(Type signalType, Action<object> listen, Action<object> unlisten)
        {
            _signalHandlers.Add(new SignalHandler { SignalType = signalType, Listen = listen, Unlisten = unlisten });
        }

        private void AttachSignalHandlers()
        {
            foreach (var h in _signalHandlers)
            {
                if (h.Signal != null) continue;
                h.Signal = Find(h.SignalType, null, false, "BindSignal<" + h.SignalType.Name + "> (declare the signal with DeclareSignal first)");
                h.Listen(h.Signal);
            }
        }

        private void DetachSignalHandlers()
        {
            foreach (var h in _signalHandlers)
            {
                if (h.Signal != null) h.Unlisten(h.Signal);
                h.Signal = null;
            }
        }
    }
}
