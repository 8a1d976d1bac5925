// Working replacement for NodeCanvas's state machines: FSMOwner runs an FSM of named states, each running its
// ActionTasks; a named event moves to the state its transition names, a transition without an event is taken once
// every action of the state has ended. With no states (graph assets are not written) events are only recorded.
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;

namespace NodeCanvas.StateMachines
{
    public class FSMState
    {
        private readonly List<KeyValuePair<string, string>> _transitions = new List<KeyValuePair<string, string>>();

        public FSMState(string name, IEnumerable<ActionTask> actions) { this.name = name; this.actions = actions.ToList(); }

        public string name { get; private set; }
        public List<ActionTask> actions { get; private set; }
        /// <summary>True once every action of the state has ended.</summary>
        public bool isFinished { get { return actions.All(a => !a.isRunning); } }

        internal void AddTransition(string eventName, string to) { _transitions.Add(new KeyValuePair<string, string>(eventName ?? string.Empty, to)); }
        internal string Target(string eventName)
        {
            foreach (var t in _transitions) if (t.Key == (eventName ?? string.Empty)) return t.Value;
            return null;
        }

        internal void Enter(FSM fsm)
        {
            foreach (var a in actions)
            {
                if (fsm.currentState != this) return; // an action moved the machine on
                a.Execute(fsm.owner, fsm.agent, fsm.blackboard);
            }
        }
        internal void Update(FSM fsm)
        {
            foreach (var a in actions.ToList())
            {
                if (fsm.currentState != this) return;
                if (a.isRunning) a.Update();
            }
        }
        internal void Exit() { foreach (var a in actions) a.Stop(); }
        internal void Pause() { foreach (var a in actions) a.Pause(); }
    }

    public class FSM : Graph
    {
        private List<FSMState> _states = new List<FSMState>();

        public IList<FSMState> allStates { get { return _states.AsReadOnly(); } }
        public FSMState currentState { get; private set; }
        public string currentStateName { get { return currentState == null ? null : currentState.name; } }

        /// <summary>Adds a state; the first one added is the start state.</summary>
        public FSMState AddState(string name, params ActionTask[] actions)
        {
            var state = new FSMState(name, actions);
            _states.Add(state);
            return state;
        }

        /// <summary>On eventName (null: when every action of 'from' has ended) the machine moves from 'from' to 'to'.</summary>
        public void AddTransition(string from, string eventName, string to) { Find(from).AddTransition(eventName, to); }

        /// <summary>Moves to the named state at once.</summary>
        public void EnterState(string name) { Enter(Find(name)); }

        private FSMState Find(string name)
        {
            var state = _states.FirstOrDefault(s => s.name == name);
            if (state == null) throw new KeyNotFoundException("FSM has no state named " + name);
            return state;
        }

        private void Enter(FSMState state)
        {
            var previous = currentState;
            currentState = state;
            if (previous != null) previous.Exit();
            state.Enter(this);
        }

        // A running machine without a current state begins at its start state once it has one.
        private void EnsureStarted() { if (currentState == null && _states.Count > 0) Enter(_states[0]); }

        protected override void OnGraphStarted() { EnsureStarted(); }

        protected override void OnGraphUpdate()
        {
            EnsureStarted();
            if (currentState == null) return;
            currentState.Update(this);
            var next = currentState.isFinished ? currentState.Target(null) : null;
            if (next != null) Enter(Find(next));
        }

        protected override void OnEvent(string eventName, object value)
        {
            EnsureStarted();
            var next = currentState == null ? null : currentState.Target(eventName);
            if (next != null) Enter(Find(next));
        }

        protected override void OnGraphStopped()
        {
            var state = currentState;
            currentState = null;
            if (state != null) state.Exit();
        }

        protected override void OnGraphPaused() { if (currentState != null) currentState.Pause(); }
        protected override void OnCopied() { currentState = null; }
    }

    public class FSMOwner : GraphOwner<FSM>
    {
        public FSMState AddState(string name, params ActionTask[] actions) { return behaviour.AddState(name, actions); }
        public void AddTransition(string from, string eventName, string to) { behaviour.AddTransition(from, eventName, to); }
        public string currentStateName { get { return behaviour.currentStateName; } }
    }
}
