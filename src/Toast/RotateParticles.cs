/*
 * Turns this object about its Y axis by mprSpeed degrees on every rendered frame.
 */
using UnityEngine;

namespace RENNOTIA.Town.Toast
{
    public class RotateParticles : MonoBehaviour {
        float magicParticlesRotation = 10;
        public float mprSpeed = 1.75f;
        void Update () {
            transform.Rotate(0, mprSpeed, 0 * magicParticlesRotation * Time.deltaTime);
        }
    }
}
