// Stand-in for Unity's ParticleSystem (and the legacy EllipsoidParticleEmitter): play state, emitted count and the
// main/emission module settings are kept; no particles are simulated or drawn.
namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public partial class ParticleSystem : Component
    {
        private MinMaxCurve _startSize = 1f, _startSpeed = 5f, _startLifetime = 5f, _rateOverTime = 10f;
        private MinMaxGradient _startColor = Color.white;
        private float _duration = 5f, _simulationSpeed = 1f;
        private bool _loop = true, _emissionEnabled = true;
        private int _maxParticles = 1000;

        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isStopped { get { return !isPlaying && !isPaused; } }
        public int particleCount { get; private set; }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        // The pre-5.5 properties on the system itself.
        public float startSize { get { return _startSize.constant; } set { _startSize = value; } }
        public float startSpeed { get { return _startSpeed.constant; } set { _startSpeed = value; } }
        public float startLifetime { get { return _startLifetime.constant; } set { _startLifetime = value; } }
        public Color startColor { get { return _startColor.color; } set { _startColor = value; } }
        public float playbackSpeed { get { return _simulationSpeed; } set { _simulationSpeed = value; } }
        public bool loop { get { return _loop; } set { _loop = value; } }
        public float duration { get { return _duration; } }
        public int maxParticles { get { return _maxParticles; } set { _maxParticles = value; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var s in Systems(withChildren)) { s.isPlaying = true; s.isPaused = false; } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var s in Systems(withChildren)) { s.isPaused = s.isPlaying || s.isPaused; s.isPlaying = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var s in Systems(withChildren))
            {
                s.isPlaying = s.isPaused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) s.particleCount = 0;
            }
        }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (var s in Systems(withChildren)) s.particleCount = 0; }
        /// <summary>
        /// Only the count changes, clamped to 0..maxParticles. With no simulation it never falls as
        /// particles die in Unity; only Clear or a Stop with StopEmittingAndClear resets it.
        /// </summary>
        public void Emit(int count) { particleCount = Mathf.Clamp(particleCount + count, 0, _maxParticles); }
        /// <summary>No simulation: the system is left paused, as Simulate leaves it.</summary>
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        /// <summary>
        /// t and restart are ignored and particleCount is left as it is, whereas Unity advances the
        /// system by t seconds.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart) { foreach (var s in Systems(withChildren)) { s.isPlaying = false; s.isPaused = true; } }

        private ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

        public struct MainModule
        {
            private readonly ParticleSystem _s;
            internal MainModule(ParticleSystem s) { _s = s; }
            public float duration { get { return _s._duration; } set { _s._duration = value; } }
            public bool loop { get { return _s._loop; } set { _s._loop = value; } }
            public float simulationSpeed { get { return _s._simulationSpeed; } set { _s._simulationSpeed = value; } }
            public int maxParticles { get { return _s._maxParticles; } set { _s._maxParticles = value; } }
            public MinMaxCurve startSize { get { return _s._startSize; } set { _s._startSize = value; } }
            public MinMaxCurve startSpeed { get { return _s._startSpeed; } set { _s._startSpeed = value; } }
            public MinMaxCurve startLifetime { get { return _s._startLifetime; } set { _s._startLifetime = value; } }
            public MinMaxGradient startColor { get { return _s._startColor; } set { _s._startColor = value; } }
            public float startSizeMultiplier { get { return _s._startSize.multiplier; } set { _s._startSize.multiplier = value; } }
            public float startSpeedMultiplier { get { return _s._startSpeed.multiplier; } set { _s._startSpeed.multiplier = value; } }
            public float startLifetimeMultiplier { get { return _s._startLifetime.multiplier; } set { _s._startLifetime.multiplier = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _s;
            internal EmissionModule(ParticleSystem s) { _s = s; }
            public bool enabled { get { return _s._emissionEnabled; } set { _s._emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return _s._rateOverTime; } set { _s._rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return _s._rateOverTime.multiplier; } set { _s._rateOverTime.multiplier = value; } }
        }

        /// <summary>A constant or a random value between two constants (curves are not kept).</summary>
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float constant { get { return constantMax; } set { constantMax = value; } }
            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
            /// <summary>Scales the value (both ends between two constants).</summary>
            internal float multiplier
            {
                get { return constantMax; }
                set
                {
                    if (mode == ParticleSystemCurveMode.TwoConstants && constantMax != 0f) constantMin *= value / constantMax;
                    constantMax = value;
                }
            }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        /// <summary>One color or a random color between two.</summary>
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Color color { get { return colorMax; } set { colorMax = value; } }
            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }

    /// <summary>Legacy particle emitter (Unity 2017): keeps its settings and its emitted count.</summary>
    public class ParticleEmitter : Component
    {
        /// <summary>
        /// Nothing emits over time while emit is true, as Unity's legacy emitter does; particles
        /// are added only by an explicit Emit call.
        /// </summary>
        public bool emit { get; set; } = true;
        public bool enabled { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public int particleCount { get; private set; }
        public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }
        /// <summary>
        /// Only the count grows. Nothing expires after minEnergy..maxEnergy seconds as legacy
        /// particles do in Unity, so only ClearParticles lowers it.
        /// </summary>
        public void Emit(int count) { particleCount += Mathf.Max(0, count); }
        public void ClearParticles() { particleCount = 0; }
    }

    /// <summary>
    /// Adds nothing to ParticleEmitter here; Unity's class also carries the ellipsoid shape
    /// settings.
    /// </summary>
    public class EllipsoidParticleEmitter : ParticleEmitter { }
}
