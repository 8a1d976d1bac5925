/*
 * Plays the background music, the tiger start sound and the tiger end sound, each only if its
 * AudioSource is assigned. After the start or end sound begins, a coroutine waits the clip's
 * length in seconds and then raises OnTigerStartSoundFinished or OnTigerEndSoundFinished. The wait
 * is based on clip length alone, so it fires even if playback was stopped early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
    public class TigerSoundController : MonoBehaviour
    {
        [SerializeField]
        private AudioSource _backMusic;
        [SerializeField]
        private AudioSource _tigerStart;
        [SerializeField]
        private AudioSource _tigerEnd;

        /// <summary>
        /// 播放TigerStart音乐后回调
        /// </summary>
        public EventHandler OnTigerStartSoundFinished;
        /// <summary>
        /// 播放TigerEnd音乐后回调
        /// </summary>
        public EventHandler OnTigerEndSoundFinished;

        public void PlayBackMusic()
        {
            if (_backMusic)
            {
                _backMusic.Play();
            }
        }

        public void PlayTigerStart()
        {
            if (_tigerStart)
            {
                _tigerStart.Play();
                // Requires the source to have a clip; its length in seconds sets the wait before
                // the callback.
                float length = _tigerStart.clip.length;
                StartCoroutine(IERecallSoundEnd(length, () =>
                 {
                     if (OnTigerStartSoundFinished != null)
                     {
                         OnTigerStartSoundFinished(this.transform, EventArgs.Empty);
                     }
                 }));
            }
        }

        public void PlayTigerEnd()
        {
            if (_tigerEnd)
            {
                _tigerEnd.Play();
                float length = _tigerEnd.clip.length;
                StartCoroutine(IERecallSoundEnd(length, () =>
                {
                    if (OnTigerEndSoundFinished != null)
                    {
                        OnTigerEndSoundFinished(this.transform, EventArgs.Empty);
                    }
                }));
            }
        }

        /// <summary>
        /// The wait uses scaled time; the action is invoked with no null check.
        /// </summary>
        private IEnumerator IERecallSoundEnd(float waitSeconds, System.Action action)
        {
            yield return new WaitForSeconds(waitSeconds);
            action();
        }
    }
}
