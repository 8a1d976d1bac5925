using UnityEngine;

namespace RENNOTIA.Town.BravirenHouse
{
    /// <summary>
    /// Holds one clip and remembers the last source it was played on.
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
            // Swapping the clip replaces whatever that source was playing.
            audioSource.clip = audioClip;
            audioSource.Play();
        }

        /// <summary>
        /// 循环播放音频
        /// </summary>
        /// <param name="tmpAudio"></param>
        public void PlayLoop(AudioSource tmpAudio)
        {

            audioSource = tmpAudio;
            audioSource.clip = audioClip;
            // Loop is set only here; Play leaves the source's loop flag as it is, so a reused
            // looping source keeps looping.
            audioSource.loop = true;
            audioSource.Play();
        }
    }

}
