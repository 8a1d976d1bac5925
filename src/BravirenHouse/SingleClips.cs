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
            // Swapping the clip replaces whatever that source was playing; a pooled source may
            // still be set to loop by an earlier PlayLoop.
            audioSource.clip = audioClip;
            audioSource.loop = false;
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
            // Loop is set here; Play clears it again.
            audioSource.loop = true;
            audioSource.Play();
        }
    }

}
