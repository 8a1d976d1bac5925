/*
 * Routes named sound requests to audio sources. On Awake it registers itself as the static
 * Instance, builds a name lookup from the clips in tempClips, creates an AudioSourceManager on its
 * own GameObject, and hooks the optional sliders to the volume properties. Play and PlayLoop take
 * a source from the manager and give it to the clip found by name. PlayBgm uses the manager's
 * background source and keeps it in BGMSource. The volume setters store the value and forward it
 * to the manager.
 */
using UnityEngine;
using UnityEngine.UI;


namespace RENNOTIA.Town.GameCalabash
{
    public class CalabashAudioPlay : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last instance to wake replaces any earlier one, and callers should
        /// use it only after Awake has run.
        /// </summary>
        public static CalabashAudioPlay Instance;

        private ClipsManager clipManager;
        private AudioSourceManager sourceManager;

        /// <summary>
        /// Assigned in the Inspector. Each clip's name becomes the key that Play, PlayLoop and
        /// PlayBgm look up.
        /// </summary>
        public AudioClip[] tempClips;

        private float bgmVolume;
        private float soundVolume;

        public Slider bgmSlider;
        public Slider soundSlider;

        AudioSource BGMSource;

        public float BgmVolume
        {
            get { return bgmVolume; }
            set
            {
                bgmVolume = value;
                sourceManager.AdjustBgmVolume(bgmVolume);
            }
        }
        public float SoundVolume
        {
            get { return soundVolume; }
            set
            {
                soundVolume = value;
                sourceManager.AdjustSoundVolume(soundVolume);
            }
        }
        void Awake()
        {
            Instance = this;
            clipManager = new ClipsManager(this.tempClips);
            sourceManager = new AudioSourceManager(this.gameObject);

            if (bgmSlider != null)
            {
                bgmSlider.onValueChanged.AddListener(OnBgmSlider);
            }
            if (soundSlider != null)
            {
                soundSlider.onValueChanged.AddListener(OnSoundSlider);
            }
        }
        public void OnBgmSlider(float value)
        {
            this.BgmVolume = value;
        }

        public void OnSoundSlider(float value)
        {
            this.SoundVolume = value;
        }

        public void Play(string audioName)
        {
            // The source is requested before the name is checked, so an unknown name still takes
            // one from the manager.
            AudioSource tempSource = this.sourceManager.GetFreeAudioSource();

            SingleClips clips = this.clipManager.GetClips(audioName);
            if (clips != null)
            {
                clips.Play(tempSource);
            }
            else
            {
                Debug.LogError("you play audio in not exit");
            }
        }
        public void PlayLoop(string audioName)
        {
            AudioSource tempSource = this.sourceManager.GetFreeAudioSource();

            SingleClips clips = this.clipManager.GetClips(audioName);
            if (clips != null)
            {
                clips.PlayLoop(tempSource);
            }
            else
            {
                Debug.LogError("you play audio in not exit");
            }
        }
        public void PlayBgm(string audioName)
        {
            // Stored in a field so BgmIsPlaying can check the same source later. Each PlayBgm call
            // replaces it.
            BGMSource = this.sourceManager.GetBgmAudiSource();

            SingleClips clips = this.clipManager.GetClips(audioName);
            if (clips != null)
            {
                clips.PlayLoop(BGMSource);
            }
            else
            {
                Debug.LogError("you play audio in not exit");
            }
        }
        /// <summary>
        /// Reads BGMSource, which only PlayBgm assigns, so PlayBgm must run first.
        /// </summary>
        public bool BgmIsPlaying()
        {
            if (BGMSource.isPlaying == true)
            {
                return true;
            }else
            {
                return false;
            }
        }
        public void StopBgm()
        {
            this.sourceManager.Stop();
        }

        public void StopOfName(string audioName)
        {
            this.sourceManager.StopPlayAudio(audioName);
        }
    }
}
