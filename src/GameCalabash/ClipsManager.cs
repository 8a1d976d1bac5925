/*
 * Maps clip names to players. ClipsManager wraps each supplied AudioClip in a SingleClips and
 * stores its name at the same index in a parallel array. GetClips does a linear, case-sensitive
 * search and returns the wrapper or null. SingleClips assigns its clip to whatever AudioSource it
 * is given and plays it once or looping.
 */
using UnityEngine;

namespace RENNOTIA.Town.GameCalabash
{
    public class SingleClips
    {
        AudioSource audioSource;  // Reference for Script
        AudioClip audioClip;



        public SingleClips(AudioClip tmpClip)
        {
            audioClip = tmpClip;
        }
        public void Play(AudioSource tmpAudio)
        {
            audioSource = tmpAudio;
            audioSource.clip = this.audioClip;
            audioSource.loop = false;
            audioSource.Play();
        }
        public void PlayLoop(AudioSource tmpAudio)
        {
            audioSource = tmpAudio;
            audioSource.clip = this.audioClip;
            audioSource.loop = true;  //the only difference in source between Play & PlayLoop;
            audioSource.Play();
        }
    }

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
            // The two arrays share indices, and GetClips relies on clipName[i] naming
            // singleClips[i].
            clipName = new string[_tempClips.Length];
            singleClips = new SingleClips[_tempClips.Length];
            for (int i = 0; i < _tempClips.Length; i++)
            {
                AudioClip tempClip = _tempClips[i];
                SingleClips singleClip = new SingleClips(tempClip);
                clipName[i] = _tempClips[i].name;
                singleClips[i] = singleClip;
            }
        }
        public SingleClips GetClips(string audioName)
        {
            int index = -1;
            for (int i = 0; i < clipName.Length; i++)
            {

                // This comparison is ordinal, so "Jump" does not match "jump". With duplicate
                // names, the first clip wins.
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
