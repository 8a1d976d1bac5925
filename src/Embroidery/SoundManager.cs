/*
 * Scene-wide sound player reached through Singleton<SoundManager>.Instance. Each method starts one
 * serialized AudioSource for a background, click, capture, swipe or image-change cue. PlayBack
 * turns looping on before playing, so the background track repeats. The other sources play with
 * whatever loop setting the inspector gives them.
 */
using RENNOTIA.Town.Common;
using UnityEngine;

namespace RENNOTIA.Town.Embroidery
{
    public class SoundManager : Singleton<SoundManager>
    {
        [SerializeField] private AudioSource _backAudioSource;
        [SerializeField] private AudioSource _clickAudioSource;
        [SerializeField] private AudioSource _captureAudioSource;
        [SerializeField] private AudioSource _swipeAudioSource;
        [SerializeField] private AudioSource _changeImageAudioSource;
        
        public void PlayBack()
        {
            _backAudioSource.loop = true;
            _backAudioSource.Play();
        }

        public void PlayClick()
        {
            _clickAudioSource.Play();
        }

        public void PlayCapture()
        {
            _captureAudioSource.Play();
        }

        public void PlaySwipe()
        {
            _swipeAudioSource.Play();
        }

        public void PlayChangeImage()
        {
            _changeImageAudioSource.Play();
        }
    }
}
