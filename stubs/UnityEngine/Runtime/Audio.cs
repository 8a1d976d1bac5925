// Stand-in for Unity's AudioSource and AudioClip: no sound; a source keeps its play state and settings, its time
// runs with the frame loop, and a non-looping clip of known length ends by itself (a blank clip plays until Stop).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool _paused;

        // A copy made by Instantiate does not inherit the playback.
        internal override void ResetEngineState() { base.ResetEngineState(); isPlaying = _paused = false; time = 0f; }

        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public float time { get; set; }

        /// <summary>Starts at the time set while stopped, or again from 0 when playing or paused.</summary>
        public void Play() { if (isPlaying || _paused) time = 0f; _paused = false; isPlaying = true; }
        public void Stop() { time = 0f; _paused = false; isPlaying = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; _paused = true; } }
        public void UnPause() { if (_paused) { _paused = false; isPlaying = true; } }

        private void OnEnable() { if (playOnAwake && clip != null) Play(); }
        private void OnDisable() { Stop(); }

        private void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (clip == null || clip.length <= 0f || time < clip.length) return;
            if (loop) time %= clip.length; else Stop();
        }
    }

    public partial class AudioClip
    {
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        /// <summary>Seconds: samples / frequency (0 for a blank clip).</summary>
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }
}
