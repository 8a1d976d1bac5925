// Working replacement for NodeCanvas's blackboard: named variables kept on the graph owner, read and written by
// BBParameter<T> fields of tasks (a parameter with a name reads the variable of that name, else its own value).
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public interface IBlackboard
    {
        Dictionary<string, Variable> variables { get; }
        T GetValue<T>(string varName);
        Variable SetValue(string varName, object value);
    }

    public class Variable
    {
        public string name;
        public object value;
    }

    /// <summary>The blackboard component that a graph owner carries.</summary>
    public class Blackboard : MonoBehaviour, IBlackboard
    {
        private Dictionary<string, Variable> _variables = new Dictionary<string, Variable>();
        public Dictionary<string, Variable> variables { get { return _variables; } }

        public T GetValue<T>(string varName)
        {
            Variable v;
            return _variables.TryGetValue(varName, out v) && v.value is T ? (T)v.value : default(T);
        }

        public Variable SetValue(string varName, object value)
        {
            Variable v;
            if (!_variables.TryGetValue(varName, out v)) _variables[varName] = v = new Variable { name = varName };
            v.value = value;
            return v;
        }

        internal override void ResetEngineState()
        {
            base.ResetEngineState();
            var copy = new Dictionary<string, Variable>();
            foreach (var pair in _variables) copy[pair.Key] = new Variable { name = pair.Value.name, value = pair.Value.value };
            _variables = copy;
        }
    }

    public abstract class BBParameter
    {
        /// <summary>The blackboard variable this parameter reads; null or empty for a plain value.</summary>
        public string name;
        public IBlackboard bb { get; set; }
        protected bool bound { get { return bb != null && !string.IsNullOrEmpty(name); } }
    }

    public class BBParameter<T> : BBParameter
    {
        private T _value;

        public BBParameter() { }
        public BBParameter(T value) { _value = value; }

        public T value
        {
            get { return bound && bb.variables.ContainsKey(name) ? bb.GetValue<T>(name) : _value; }
            set { if (bound) bb.SetValue(name, value); else _value = value; }
        }

        public static implicit operator BBParameter<T>(T value) { return new BBParameter<T>(value); }
        public override string ToString() { return bound ? "$" + name : (_value == null ? "null" : _value.ToString()); }
    }
}
