// Stand-in for Unity's Playables: no graph is built. A PlayableDirector keeps its asset, bindings and play state,
// and its time runs with the frame loop while playing, ending at the asset's duration as its wrap mode says.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine
{
    /// <summary>A name used as the key of an exposed reference.</summary>
    public struct PropertyName : IEquatable<PropertyName>
    {
        private readonly string _name;
        public PropertyName(string name) { _name = name ?? string.Empty; }
        public static implicit operator PropertyName(string name) { return new PropertyName(name); }
        public bool Equals(PropertyName other) { return (_name ?? string.Empty) == (other._name ?? string.Empty); }
        public override bool Equals(object other) { return other is PropertyName && Equals((PropertyName)other); }
        public override int GetHashCode() { return (_name ?? string.Empty).GetHashCode(); }
        public static bool operator ==(PropertyName a, PropertyName b) { return a.Equals(b); }
        public static bool operator !=(PropertyName a, PropertyName b) { return !a.Equals(b); }
        public override string ToString() { return _name ?? string.Empty; }
    }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
        void ClearReferenceValue(PropertyName id);
    }

    /// <summary>A reference to a scene object that the resolver (the director) holds under exposedName.</summary>
    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                bool valid;
                var value = resolver.GetReferenceValue(exposedName, out valid);
                if (valid) return value as T;
            }
            return defaultValue as T;
        }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }

    /// <summary>Frame information handed to a playable; a test passes the delta time it wants.</summary>
    public struct FrameData
    {
        /// <summary>
        /// Unity's FrameData has no public constructor and gets its values from the graph, while
        /// this one lets a test choose the delta time.
        /// </summary>
        public FrameData(float deltaTime) : this() { this.deltaTime = deltaTime; }
        public float deltaTime { get; private set; }
    }

    public struct PlayableGraph
    {
        private readonly IExposedPropertyTable _resolver;
        internal PlayableGraph(IExposedPropertyTable resolver) { _resolver = resolver; }
        public IExposedPropertyTable GetResolver() { return _resolver; }
    }

    public struct Playable
    {
        private readonly PlayableGraph _graph;
        private Playable(PlayableGraph graph) { _graph = graph; }
        /// <summary>
        /// The inputCount argument is ignored here, and the playable only carries its graph, unlike
        /// Unity, where the new playable is given that many inputs.
        /// </summary>
        public static Playable Create(PlayableGraph graph, int inputCount = 0) { return new Playable(graph); }
        public PlayableGraph GetGraph() { return _graph; }
    }

    public interface IPlayableAsset
    {
        double duration { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public virtual double duration { get { return double.PositiveInfinity; } }
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public sealed class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        private Dictionary<PropertyName, Object> _references = new Dictionary<PropertyName, Object>();
        private Dictionary<Object, Object> _bindings = new Dictionary<Object, Object>();

        private PlayableAsset _asset;
        private int _playFrame = -1;

        /// <summary>Setting another asset drops the running one: the new one waits for Play.</summary>
        public PlayableAsset playableAsset
        {
            get { return _asset; }
            set { if (value == _asset) return; _asset = value; state = PlayState.Paused; time = initialTime; }
        }
        public PlayState state { get; private set; }
        public double time { get; set; }
        public double initialTime { get; set; }
        public double duration { get { return playableAsset != null ? playableAsset.duration : 0d; } }
        /// <summary>None unless set: a timeline ends (state Paused) at its duration, which the code waits for.</summary>
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public bool playOnAwake { get; set; } = true;
        /// <summary>The graph whose resolver is this director (for the clips' OnGraphStart).</summary>
        public PlayableGraph playableGraph { get { return new PlayableGraph(this); } }

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        // A copy made by Instantiate starts stopped, with its own tables.
        internal override void ResetEngineState()
        {
            base.ResetEngineState();
            _references = new Dictionary<PropertyName, Object>(_references);
            _bindings = new Dictionary<Object, Object>(_bindings);
            state = PlayState.Paused;
            time = initialTime;
        }

        public void Play()
        {
            if (playableAsset == null || state == PlayState.Playing) return;
            state = PlayState.Playing;
            _playFrame = Time.frameCount;
            played?.Invoke(this);
        }
        public void Pause()
        {
            if (state != PlayState.Playing) return;
            state = PlayState.Paused;
            paused?.Invoke(this);
        }
        public void Resume() { Play(); }
        public void Stop()
        {
            bool was = state == PlayState.Playing || time != initialTime;
            state = PlayState.Paused;
            time = initialTime;
            if (was) stopped?.Invoke(this);
        }
        /// <summary>
        /// Evaluate has an empty body in this stub, unlike Unity, where it evaluates the director's
        /// graph at its current time.
        /// </summary>
        public void Evaluate() { }

        public void SetGenericBinding(Object key, Object value) { if (key != null) _bindings[key] = value; }
        public Object GetGenericBinding(Object key) { Object v; return key != null && _bindings.TryGetValue(key, out v) ? v : null; }

        public void SetReferenceValue(PropertyName id, Object value) { _references[id] = value; }
        public Object GetReferenceValue(PropertyName id, out bool idValid) { Object v; idValid = _references.TryGetValue(id, out v); return v; }
        public void ClearReferenceValue(PropertyName id) { _references.Remove(id); }

        private void Awake() { if (playOnAwake) Play(); }
        private void OnDisable() { Stop(); }

        private void Update()
        {
            // Time runs from the frame after Play, as the graph is first evaluated then.
            if (state != PlayState.Playing || timeUpdateMode == DirectorUpdateMode.Manual || _playFrame == Time.frameCount) return;
            time += timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime;
            var end = duration;
            if (time < end) return;
            switch (extrapolationMode)
            {
                case DirectorWrapMode.Hold: time = end; break;
                case DirectorWrapMode.Loop: time = end > 0d ? time % end : 0d; break;
                default: Stop(); break;
            }
        }
    }
}
