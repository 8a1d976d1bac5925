/*
 * Holds three audio sources assigned in the inspector: female, male and masses. Each has one
 * method that starts its playback; nothing here waits for or reports the end of a clip.
 */
using UnityEngine;

namespace RENNOTIA.Town.Toast
{
    public class SideKickSoundView : MonoBehaviour
    {
        [SerializeField]
        private AudioSource _femaleAudioSource;
        [SerializeField]
        private AudioSource _maleAudioSource;
        [SerializeField]
        private AudioSource _massesAudioSource;

        public void PlayFemale()
        {
            _femaleAudioSource.Play();
        }

        public void PlayMale()
        {
            _maleAudioSource.Play();
        }

        public void PlayMasses()
        {
            _massesAudioSource.Play();
        }
    }
}
