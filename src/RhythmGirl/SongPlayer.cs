using UnityEngine;

namespace RENNOTIA.Town.RhythmGirl
{
    /// <summary>
    /// Plays the current song's audio; the audio's time gives the beat its notes are judged against.
    /// </summary>
    public class SongPlayer : MonoBehaviour
    {
        public SongData Song;
        private AudioSource _audioSource;
        private bool _isPaused;

        private void Awake()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        public void SetSong(SongData song)
        {
            Stop();
            Song = song;
            _audioSource.clip = song.BackgroundSong;
        }

        /// <summary>
        /// A paused song goes on where it stopped; otherwise the song plays from the start.
        /// </summary>
        public void Play()
        {
            if (_isPaused)
            {
                _audioSource.UnPause();
            }
            else
            {
                _audioSource.Play();
            }
            _isPaused = false;
        }

        public void Pause()
        {
            _audioSource.Pause();
            _isPaused = true;
        }

        public void Stop()
        {
            _audioSource.Stop();
            _isPaused = false;
        }

        /// <summary>
        /// False once the audio has ended by itself, and while paused or stopped.
        /// </summary>
        public bool IsPlaying()
        {
            return _audioSource.isPlaying;
        }

        public bool IsPaused()
        {
            return _isPaused;
        }

        public float GetCurrentBeat()
        {
            return MyMath.SecondsToBeats(_audioSource.time, Song.Bpm);
        }
    }
}
