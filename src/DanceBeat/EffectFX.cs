/*
 * Plays a particle effect at a given position and scale. The ParticleSystem and any legacy
 * ellipsoid emitters under the object are started and stopped together, and an AudioSource on the
 * same object, if present, plays on start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Town.DanceBeat
{
    public class EffectFX : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _particleSystem;
        private EllipsoidParticleEmitter[] _particleEmitters;

        void Awake()
        {
            // Inactive children are included in the search, and the effect starts out stopped.
            _particleEmitters = GetComponentsInChildren<EllipsoidParticleEmitter>(true);
            StopFX();
        }

        public void PlayFX(Vector3 position, Vector3 scale)
        {
            this.transform.localScale = scale;
            this.transform.position = position;
            _particleSystem.Play(true);
            for (int i = 0; i < _particleEmitters.Length; i++)
            {
                _particleEmitters[i].emit = true;
            }

            AudioSource audio = this.transform.GetComponent<AudioSource>();
            if (audio)
            {
                audio.Play();
            }
        }

        public void PlayFX(Vector3 position, Vector3 scale, float lateStop)
        {
            // Each call starts its own stop timer and none is cancelled, so a timer from an
            // earlier call can stop a later play.
            StartCoroutine(IELateStop(lateStop));
            PlayFX(position, scale);
        }

        System.Collections.IEnumerator IELateStop(float lateStop)
        {
            yield return new WaitForSeconds(lateStop);
            StopFX();
        }

        public void StopFX()
        {
            _particleSystem.Stop(true);
            for (int i = 0; i < _particleEmitters.Length; i++)
            {
                _particleEmitters[i].emit = false;
            }
        }
    }
}
