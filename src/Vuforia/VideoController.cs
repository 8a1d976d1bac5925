/*
 * Wraps a VideoPlayer assigned in the inspector, setting its URL and playing or pausing the video
 * together with the audio sources of its tracks. Start connects the player's error, start,
 * prepare, seek and loop events to handlers in this class.
 */
using UnityEngine;
using UnityEngine.Video;


namespace RENNOTIA.Town.Vuforia
{
    [RequireComponent(typeof(VideoPlayer))]
    public class VideoController : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned in the inspector. RequireComponent only ensures that a VideoPlayer
        /// exists on the object, not that this field refers to it.
        /// </summary>
        [SerializeField] private VideoPlayer _videoPlayer = null;

        // Start is called before the first frame update
        void Start()
        {
            _videoPlayer.errorReceived += HandleVideoError;
            _videoPlayer.started += HandleStartedEvent;
            _videoPlayer.prepareCompleted += HandlePrepareCompleted;
            _videoPlayer.seekCompleted += HandleSeekCompleted;
            _videoPlayer.loopPointReached += HandleLoopPointReached;
        }


        // Update is called once per frame
        void Update()
        {
        }

        private void HandleVideoError(VideoPlayer video, string errorMsg)
        {

        }

        private void HandleStartedEvent(VideoPlayer video)
        {

        }

        private void HandlePrepareCompleted(VideoPlayer video)
        {
        }

        private void HandleSeekCompleted(VideoPlayer video)
        {
        }

        private void HandleLoopPointReached(VideoPlayer video)
        {

        }

        public void SetUrl(string url)
        {
            _videoPlayer.url = url;
        }

        /// <summary>
        /// Unpauses each track's audio source first, then starts the video.
        /// </summary>
        public void Play()
        {
            PauseAudio(false);
            _videoPlayer.Play();
        }

        public void Pause()
        {
            // Unity's object check skips everything when the player is unassigned or destroyed.
            if (_videoPlayer)
            {
                PauseAudio(true);
                _videoPlayer.Pause();
            }
        }

        /// <summary>
        /// Covers every audio track the player reports. With zero tracks, nothing happens.
        /// </summary>
        private void PauseAudio(bool pause)
        {
            ushort audioTracks = _videoPlayer.audioTrackCount;
            for (ushort trackIndex = 0; trackIndex < audioTracks; ++trackIndex)
            {
                if (pause)
                {
                    _videoPlayer.GetTargetAudioSource(trackIndex).Pause();
                }
                else
                {
                    _videoPlayer.GetTargetAudioSource(trackIndex).UnPause();
                }

            }
        }
    }
}
