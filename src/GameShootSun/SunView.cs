/*
 * Shows or hides a sun and its effect. While orbiting, it circles the sun around the parent's
 * first child each frame.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Town.GameShootSun
{
    public class SunView : MonoBehaviour
    {
        public GameObject Sun;
        public GameObject Effect;

        private bool isOrbiting = false;
        private float angleSpeed;

        public void ActiveSun(bool visible, bool isEffect = false)
        {
            Sun.SetActive(visible);
            Effect.SetActive(isEffect);
            isOrbiting = visible;
            // The speed is in degrees per frame and is picked anew on each call: 0.05 to 0.2, or
            // 0.05 to 0.1 for objects whose name ends in "out".
            angleSpeed = UnityEngine.Random.Range(0.05f, 0.2f);
            if (this.gameObject.name.EndsWith("out"))
            {
                angleSpeed = UnityEngine.Random.Range(0.05f, 0.1f);
            }
        }

        /// <summary>
        /// Unlike the two-argument overload, this method and CloseSun leave the orbit flag
        /// unchanged.
        /// </summary>
        public void ActiveSun()
        {
            Sun.SetActive(true);
            Effect.SetActive(false);
        }

        public void CloseSun()
        {
            Sun.SetActive(false);
            Effect.SetActive(false);
        }

        public void Start()
        {
            Effect.transform.localPosition = Sun.transform.localPosition;
            Effect.SetActive(false);
        }

        void Update()
        {
            if (isOrbiting)
            {
                this.transform.RotateAround(this.transform.parent.GetChild(0).position, this.transform.parent.GetChild(0).forward, angleSpeed);
            }
        }
    }

}
