/*
 * Plays named clips through a scene-wide instance. Awake builds a name-to-clip table from
 * tempClips and a source manager on this GameObject, then wires the optional sliders to the volume
 * properties, whose setters forward each value to the manager. Play and PlayBgm look up a clip by
 * name and start it on a source taken from the manager. The table and manager only exist after
 * Awake, so callers need it to have run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace RENNOTIA.Town.GameShootSun
{
    public class ShootSunAudioPlay : MonoBehaviour
    {

        /// <summary>
        /// Set in Awake; if there is more than one instance, the last to wake wins.
        /// </summary>
        public static ShootSunAudioPlay Instance;

        ClipsManager clipManager;
        AudioSourceManager sourceManager;
        public AudioClip[] tempClips;

        float bgmVolume;
        public float BgmVolume
        {
            get { return bgmVolume; }
            set
            {
                bgmVolume = value;
                // Stored and pushed at once, so the sources follow every slider move.
                sourceManager.AdjustBgmVolume(bgmVolume);
            }
        }

        float soundVolume;
        public float SoundVolume
        {
            get { return soundVolume; }
            set
            {
                soundVolume = value;
                sourceManager.AdjustSoundVolume(soundVolume);
            }
        }

        public Slider bgmSlider;
        public Slider soundSlider;


        void Awake()
        {
            Instance = this;

            clipManager = new ClipsManager(tempClips);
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
            BgmVolume = value;
        }
        public void OnSoundSlider(float value)
        {
            SoundVolume = value;
        }

        public void Play(string audioName)
        {
            // The source is requested before the lookup, so it is fetched even for an unknown
            // name.
            AudioSource source = sourceManager.GetFreeAudioSource();
            SingleClips _clip = clipManager.GetClips(audioName);

            if (_clip != null)
            {
                _clip.Play(source);
            }
            else
            {
                Debug.LogError("you play audio in not exit");
            }
        }

        public void PlayBgm(string audioName)
        {
            AudioSource source = sourceManager.GetBgmAudiSource();
            SingleClips _clip = clipManager.GetClips(audioName);

            if (_clip != null)
            {
                // Unlike Play, this sets the source to loop.
                _clip.PlayLoop(source);
            }
            else
            {
                Debug.LogError("you play audio in not exit");
            }
        }

        public void StopBgm()
        {
            sourceManager.Stop();
        }

        public void StopOfName(string audioName)
        {
            sourceManager.StopPlayAudio(audioName);
        }

        public bool IsAudioPlay(string audioName)
        {
            return sourceManager.IsAuidoSourcesPlay(audioName);
        }
    }
    /// <summary>
    /// Wraps one clip and remembers the last source it was started on.
    /// </summary>
    public class SingleClips
    {
        AudioSource audioSource;
        AudioClip audioClip;

        public SingleClips(AudioClip tmpClip)
        {
            audioClip = tmpClip;
        }

        public void Play(AudioSource tmpAudio)
        {
            audioSource = tmpAudio;

            // Play leaves the source's loop flag as it was, so a source that was set to loop
            // earlier keeps looping.
            audioSource.clip = audioClip;
            audioSource.Play();
        }

        public void PlayLoop(AudioSource tmpAudio)
        {
            audioSource = tmpAudio;

            audioSource.clip = audioClip;
            audioSource.loop = true;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Keeps names and clips in parallel arrays, where index i of each belongs to the same clip.
    /// </summary>
    public class ClipsManager
    {
        string[] clipName;
        SingleClips[] singleClips;

        public ClipsManager(AudioClip[] tempClips)
        {
            Initial(tempClips);
        }

        public void Initial(AudioClip[] _tempClips)
        {
            clipName = new string[_tempClips.Length];
            singleClips = new SingleClips[_tempClips.Length];

            for (int i = 0; i < _tempClips.Length; i++)
            {
                AudioClip _tempClip = _tempClips[i];
                SingleClips _singClip = new SingleClips(_tempClip);

                // The lookup key is the clip asset's name.
                clipName[i] = _tempClips[i].name;
                singleClips[i] = _singClip;
            }
        }

        public SingleClips GetClips(string audioName)
        {
            int index = -1;

            // Linear, case-sensitive scan; with duplicate names the first clip wins, and an absent
            // name returns null.
            for (int i = 0; i < clipName.Length; i++)
            {
                if (audioName.Equals(clipName[i]))
                {
                    index = i;
                    break;
                }
            }

            if (index != -1)
            {
                return singleClips[index];
            }
            else
            {
                return null;
            }
        }
    }
}
