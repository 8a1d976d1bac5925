// Stand-in for Unity's VideoPlayer: nothing is decoded. Prepare (or Play) checks the URL on the next frame as WWW
// does (a local file prepares to a blank frame; any other URL ends with errorReceived, no network), then the
// player keeps its play state and its time runs with the frame loop.
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private bool _preparing, _playWhenPrepared;

        public string url { get; set; } = string.Empty;
        /// <summary>Url unless set: video clips are engine assets and are not written here.</summary>
        public VideoSource source { get; set; } = VideoSource.Url;
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool isLooping { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public double time { get; set; }
        /// <summary>A blank frame once prepared.</summary>
        public Texture texture { get; private set; }
        public ushort audioTrackCount { get { return 0; } }
        public AudioSource GetTargetAudioSource(ushort trackIndex) { return null; }

        public event EventHandler prepareCompleted;
        public new event EventHandler started;
        // Nothing is decoded, so no end of video or seek is ever reached.
        public event EventHandler loopPointReached { add { } remove { } }
        public event EventHandler seekCompleted { add { } remove { } }
        public event ErrorEventHandler errorReceived;

        // A copy made by Instantiate starts unprepared.
        internal override void ResetEngineState()
        {
            base.ResetEngineState();
            _preparing = _playWhenPrepared = isPrepared = isPlaying = false;
            texture = null;
            time = 0d;
        }

        public void Prepare()
        {
            if (isPrepared || _preparing) return;
            _preparing = true;
            Engine.NextFrame(FinishPrepare);
        }

        public void Play()
        {
            if (!isPrepared) { _playWhenPrepared = true; Prepare(); return; }
            if (isPlaying) return;
            isPlaying = true;
            started?.Invoke(this);
        }

        public void Pause() { isPlaying = false; _playWhenPrepared = false; }

        public void Stop()
        {
            isPlaying = isPrepared = _playWhenPrepared = false;
            texture = null;
            time = 0d;
        }

        private void FinishPrepare()
        {
            if (!_preparing || this == null) return;
            _preparing = false;
            var problem = Problem();
            if (problem != null) { _playWhenPrepared = false; errorReceived?.Invoke(this, problem); return; }
            isPrepared = true;
            texture = new Texture2D(640, 360);
            prepareCompleted?.Invoke(this);
            if (_playWhenPrepared) { _playWhenPrepared = false; Play(); }
        }

        private string Problem()
        {
            if (source != VideoSource.Url) return "VideoPlayer: no video clip";
            if (string.IsNullOrEmpty(url)) return "VideoPlayer: no url";
            var path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (path.Contains("://")) return "VideoPlayer cannot play url " + url + ": no network";
            return File.Exists(path) ? null : "VideoPlayer cannot read file " + path;
        }

        private void OnEnable() { if (playOnAwake && !string.IsNullOrEmpty(url)) Play(); }
        private void OnDisable() { Stop(); }

        private void Update() { if (isPlaying) time += Time.deltaTime; }
    }
}
