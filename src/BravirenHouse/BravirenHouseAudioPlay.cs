/*
 * Plays named sound effects and looping background music through a static Instance. Awake builds a
 * clip lookup from tempClips and a source manager on this GameObject, and hooks the optional
 * sliders to the volume properties. Play and PlayBgm both look the name up in the clip lookup and
 * hand an AudioSource from the manager to the matching SingleClips. Stopping, volume changes and
 * is-playing queries are passed straight on to the source manager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Town.BravirenHouse
{
    public class BravirenHouseAudioPlay : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it is null until then and refers to the most recently woken instance if
        /// several exist.
        /// </summary>
        public static BravirenHouseAudioPlay Instance;

        private ClipsManager clipManager;
        private AudioSourceManager sourceManager;

        public AudioClip[] tempClips;

        private float bgmVolume = 0.0f;
        private float soundVolume = 0.0f;

        public Slider bgmSlider;
        public Slider soundSlider;

        private AudioSource BGMSource;
        // Use this for initialization
        void Awake()
        {
            Instance = this;
            clipManager = new ClipsManager(tempClips);
            sourceManager = new AudioSourceManager(gameObject);

            // Sliders are optional; when assigned, moving one writes through BgmVolume or
            // SoundVolume, whose setters forward the value to the source manager.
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

        /// <summary>
        /// 播放一次，若是当前有一样的音效播放，则开启其他AudioSource播放
        /// </summary>
        /// <param name="audioName"></param>
        public AudioSource Play(string audioName)
        {
            // The source is requested before the name is checked, so one is fetched even when the
            // clip is unknown and null is returned.
            AudioSource tmpSource = sourceManager.GetFreeAudioSource();

            SingleClips tmpClips = clipManager.GetClips(audioName);

            if (tmpClips != null)
            {
                tmpClips.Play(tmpSource);

                return tmpSource;
            }
            else
            {
                Debug.LogError("you play audio in not exit");
            }
            return null;

        }

        /// <summary>
        /// 播放背景音乐，通过BgmVolume来确定背景音乐的大小
        /// </summary>
        /// <param name="audioName"></param>
        public void PlayBgm(string audioName)
        {
            // Kept in BGMSource; the source is fetched whether or not the name exists.
            BGMSource = sourceManager.GetBgmAudiSource();

            SingleClips tmpClips = clipManager.GetClips(audioName);
            if (tmpClips != null)
            {
                tmpClips.PlayLoop(BGMSource);
            }
            else
            {
                Debug.LogError("you play audio in not exit");
            }

        }


        /// <summary>
        /// 结击所有的禁播放音效
        /// </summary>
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

        /// <summary>
        /// The field starts at 0, and this class calls AdjustBgmVolume only from this setter, for
        /// example when the slider moves.
        /// </summary>
        public float BgmVolume
        {
            get
            {
                return bgmVolume;
            }
            set
            {
                bgmVolume = value;
                sourceManager.AdjustBgmVolume(bgmVolume);
            }
        }

        public float SoundVolume
        {
            get
            {
                return soundVolume;
            }
            set
            {
                soundVolume = value;
                sourceManager.AdjustSoundVolume(soundVolume);
            }
        }
    }


}
