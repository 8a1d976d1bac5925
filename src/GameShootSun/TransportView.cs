/*
 * Places and shows a transport gate, turns on the screen transition, and keeps DirectionSprite
 * facing the gate.
 */
using UnityEngine;

using Zenject;

namespace RENNOTIA.Town.GameShootSun
{
    public class TransportView : MonoBehaviour
    {

        public Transform TransportGate;
        public Transform PlayerCamera;
        public SpriteRenderer DirectionSprite;
        public TransportTransition Transition;

        /// <summary>
        /// Not read anywhere in the code.
        /// </summary>
        public float Interval = 1;

        [Inject]
        private void Construct()
        {
        }

        public void LocateGate(Vector3 pos)
        {
            TransportGate.localPosition = pos;
        }

        public void EnterTrack()
        {
            TransportGate.gameObject.SetActive(true);
        }

        public void EnterTransition()
        {
            // Enabling the component starts its OnRenderImage blend on each rendered frame.
            Transition.enabled = true;
        }

        void Update()
        {
            // Runs every frame, whether or not the gate is shown.
            DirectionSprite.transform.LookAt(TransportGate);
        }
    }
}
