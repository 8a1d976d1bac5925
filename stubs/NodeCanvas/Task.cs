// Working replacement for NodeCanvas's tasks: ActionTask / ActionTask<TAgent> with agent, blackboard, elapsedTime,
// EndAction, StartCoroutine and SendEvent, run by an FSM state or driven directly: Execute(agent, blackboard) runs
// OnInit once per agent then OnExecute, Update() is one frame's step (OnUpdate), Stop() and Pause() as a graph does.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public enum Status { Failure = 0, Success = 1, Running = 2, Resting = 3, Error = 4 }

    public abstract class Task
    {
        private Component _agent;
        private bool _initialized;
        internal GraphOwner owner;

        /// <summary>The component the task acts on (of agentType when it has one).</summary>
        public Component agent { get { return _agent; } }
        /// <summary>The type the agent must have; null when any component will do.</summary>
        public virtual Type agentType { get { return null; } }
        public IBlackboard blackboard { get; private set; }
        public string name { get { return GetType().Name; } }
        protected virtual string info { get { return name; } }
        public override string ToString() { return info; }

        /// <summary>Called once for each new agent, before the task first runs; a returned string is an error.</summary>
        protected virtual string OnInit() { return null; }

        // Resolves the agent (the component itself, else one of agentType on its object or its parents), binds the
        // BBParameter fields to the blackboard and calls OnInit for a new agent. False, with the error logged, if not.
        internal bool Set(Component newAgent, IBlackboard bb)
        {
            blackboard = bb;
            foreach (var f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var p = typeof(BBParameter).IsAssignableFrom(f.FieldType) ? f.GetValue(this) as BBParameter : null;
                if (p != null) p.bb = bb;
            }
            var resolved = newAgent;
            if (agentType != null && resolved != null && !agentType.IsInstanceOfType(resolved))
                resolved = resolved.GetComponent(agentType) ?? resolved.GetComponentInParent(agentType);
            if (agentType != null && resolved == null)
            {
                Debug.LogError("Task Init: Failed to resolve Agent to requested type '" + agentType.Name + "' for task " + name);
                return false;
            }
            if (_initialized && ReferenceEquals(resolved, _agent)) return true;
            _agent = resolved;
            _initialized = true;
            var error = OnInit();
            if (error == null) return true;
            Debug.LogError("Task Init: " + error + " (" + name + ")");
            _initialized = false;
            return false;
        }

        /// <summary>Runs the routine on the owner's MonoBehaviour, else the agent's, else a shared runner.</summary>
        protected Coroutine StartCoroutine(IEnumerator routine) { return Runner().StartCoroutine(routine); }

        private MonoBehaviour Runner()
        {
            if (owner != null && owner.gameObject.activeInHierarchy) return owner;
            var mono = _agent as MonoBehaviour;
            if (mono != null && mono.gameObject.activeInHierarchy) return mono;
            return TaskRunner.Current;
        }

        /// <summary>Sends the event to the graph owner that runs this task (or the agent's own graph owner).</summary>
        protected void SendEvent(string eventName) { SendEvent<object>(eventName, null); }
        protected void SendEvent<T>(string eventName, T value)
        {
            var target = owner != null ? owner : (_agent != null ? _agent.GetComponent<GraphOwner>() : null);
            if (target != null) target.SendEvent(eventName, value);
        }
    }

    /// <summary>Hidden object that runs the coroutines of tasks that have no active MonoBehaviour of their own.</summary>
    internal sealed class TaskRunner : MonoBehaviour
    {
        private static TaskRunner _current;
        internal static TaskRunner Current
        {
            get
            {
                if (_current == null)
                {
                    var go = new GameObject("_TaskRunner");
                    DontDestroyOnLoad(go);
                    _current = go.AddComponent<TaskRunner>();
                }
                return _current;
            }
        }
    }

    public abstract class ActionTask : Task
    {
        private float _startedAt, _endedAfter;

        public Status status { get; private set; } = Status.Resting;
        public bool isRunning { get; private set; }
        public bool isPaused { get; private set; }
        /// <summary>Seconds since the action started (frozen when it ends).</summary>
        public float elapsedTime { get { return isRunning ? Time.time - _startedAt : _endedAfter; } }

        /// <summary>Starts the action as a graph does: OnInit once for a new agent, then OnExecute.</summary>
        public Status Execute(Component agent, IBlackboard blackboard)
        {
            if (isRunning) return status;
            if (!Set(agent, blackboard)) return status = Status.Error;
            isRunning = true;
            isPaused = false;
            status = Status.Running;
            _startedAt = Time.time;
            OnExecute();
            return status;
        }

        internal Status Execute(GraphOwner graphOwner, Component agent, IBlackboard blackboard)
        {
            owner = graphOwner;
            return Execute(agent, blackboard);
        }

        /// <summary>One frame of a running action (OnUpdate); resumes it when paused.</summary>
        public Status Update()
        {
            if (!isRunning) return status;
            isPaused = false;
            OnUpdate();
            return status;
        }

        /// <summary>Interrupts a running action (OnStop).</summary>
        public void Stop() { EndAction(null); }

        public void Pause()
        {
            if (!isRunning || isPaused) return;
            isPaused = true;
            OnPause();
        }

        public void EndAction() { EndAction(true); }
        public void EndAction(bool success) { EndAction((bool?)success); }
        /// <summary>Ends the action: true succeeds, false fails, null interrupts; OnStop follows.</summary>
        public void EndAction(bool? success)
        {
            if (!isRunning) return;
            _endedAfter = Time.time - _startedAt;
            isRunning = false;
            isPaused = false;
            status = success == null ? Status.Resting : (success.Value ? Status.Success : Status.Failure);
            OnStop();
        }

        protected virtual void OnExecute() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnStop() { }
        protected virtual void OnPause() { }
    }

    public abstract class ActionTask<T> : ActionTask where T : class
    {
        public sealed override Type agentType { get { return typeof(T); } }
        public new T agent { get { return base.agent as T; } }
    }
}
