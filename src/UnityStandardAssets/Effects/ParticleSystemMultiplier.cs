using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ParticleSystemMultiplier : MonoBehaviour
    {
        // a simple script to scale the size, speed and lifetime of a particle system
        public float multiplier = 1;

        private void Start()
        {
            var systems = GetComponentsInChildren<ParticleSystem>();
            foreach (var system in systems)
            {
                var main = system.main;
                main.startSizeMultiplier *= multiplier;
                main.startSpeedMultiplier *= multiplier;
                // Lifetime moves only halfway toward the multiplier; a multiplier of 3 gives 2.
                main.startLifetimeMultiplier *= Mathf.Lerp(multiplier, 1, 0.5f);

                // update the particle system with values changed here:
                // (note that shuriken systems will need to be restarted to see these changes)
                system.Clear();
                // Clear and Play together restart the system so the changed start values take
                // effect.
                system.Play();
            }
        }
    }
}
