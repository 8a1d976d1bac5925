// Working replacement for NodeCanvas's graphs and graph owners: a GraphOwner (MonoBehaviour) starts its graph when
// enabled and stops it when disabled, updates it every frame, and records every event sent to it (ReceivedEvents,
// LastEvent) before passing it on. Graph assets are not written, so a graph is empty unless a test builds it.
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class Graph
    {
        internal GraphOwner owner;
        public Component agent { get; private set; }
        public IBlackboard blackboard { get; private set; }
        public bool isRunning { get; private set; }
        public bool isPaused { get; private set; }

        /// <summary>Starts the graph, or resumes it when paused.</summary>
        public void StartGraph(Component agent, IBlackboard blackboard)
        {
            if (isRunning) { isPaused = false; return; }
            this.agent = agent;
            this.blackboard = blackboard;
            isRunning = true;
            isPaused = false;
            OnGraphStarted();
        }

        public void Stop()
        {
            if (!isRunning) return;
            isRunning = false;
            isPaused = false;
            OnGraphStopped();
        }

        public void Pause()
        {
            if (!isRunning || isPaused) return;
            isPaused = true;
            OnGraphPaused();
        }

        /// <summary>One frame of the running graph.</summary>
        public void UpdateGraph() { if (isRunning && !isPaused) OnGraphUpdate(); }

        /// <summary>An event reaches a running graph only.</summary>
        public void SendEvent(string eventName, object value) { if (isRunning) OnEvent(eventName, value); }

        // A copy for an instantiated owner: the same definition, not running.
        internal Graph CopyForClone()
        {
            var copy = (Graph)MemberwiseClone();
            copy.isRunning = copy.isPaused = false;
            copy.agent = null;
            copy.OnCopied();
            return copy;
        }

        protected virtual void OnGraphStarted() { }
        protected virtual void OnGraphUpdate() { }
        protected virtual void OnGraphStopped() { }
        protected virtual void OnGraphPaused() { }
        protected virtual void OnEvent(string eventName, object value) { }
        protected virtual void OnCopied() { }
    }

    [RequireComponent(typeof(Blackboard))]
    public abstract class GraphOwner : MonoBehaviour
    {
        private List<string> _receivedEvents = new List<string>();
        private List<object> _receivedValues = new List<object>();

        public abstract Graph graph { get; }
        public IBlackboard blackboard { get { return GetComponent<Blackboard>(); } }
        public bool isRunning { get { return graph.isRunning; } }
        public bool isPaused { get { return graph.isPaused; } }

        /// <summary>Every event sent to this owner, in order (recorded whether or not the graph runs).</summary>
        public IList<string> ReceivedEvents { get { return _receivedEvents.AsReadOnly(); } }
        /// <summary>The values sent with those events (null for SendEvent(string)).</summary>
        public IList<object> ReceivedValues { get { return _receivedValues.AsReadOnly(); } }
        public string LastEvent { get { return _receivedEvents.Count == 0 ? null : _receivedEvents[_receivedEvents.Count - 1]; } }

        public void StartBehaviour() { graph.owner = this; graph.StartGraph(this, blackboard); }
        public void StopBehaviour() { graph.Stop(); }
        public void PauseBehaviour() { graph.Pause(); }
        public void RestartBehaviour() { StopBehaviour(); StartBehaviour(); }

        public void SendEvent(string eventName) { SendEvent<object>(eventName, null); }
        public void SendEvent<T>(string eventName, T value)
        {
            _receivedEvents.Add(eventName);
            _receivedValues.Add(value);
            graph.SendEvent(eventName, value);
        }

        private void OnEnable() { StartBehaviour(); }
        private void OnDisable() { StopBehaviour(); }
        private void Update() { graph.UpdateGraph(); }

        internal override void ResetEngineState()
        {
            base.ResetEngineState();
            _receivedEvents = new List<string>();
            _receivedValues = new List<object>();
            CloneGraph();
        }
        internal abstract void CloneGraph();
    }

    public abstract class GraphOwner<T> : GraphOwner where T : Graph, new()
    {
        private T _behaviour;

        public T behaviour { get { return _behaviour ?? (_behaviour = new T()); } set { _behaviour = value; } }
        public override Graph graph { get { return behaviour; } }

        internal override void CloneGraph() { if (_behaviour != null) _behaviour = (T)_behaviour.CopyForClone(); }
    }
}
