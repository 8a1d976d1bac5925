/*
 * Raises OnEnter or OnExit with empty arguments whenever Unity reports a trigger contact starting
 * or ending for this object; the touching collider is not passed on.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Town.Toast
{
    public class ColliderDetection : MonoBehaviour
    {
        public EventHandler OnEnter;
        public EventHandler OnExit;

        void OnTriggerEnter(Collider c)
        {
            OnEnter?.Invoke(this, EventArgs.Empty);
        }

        void OnTriggerExit(Collider c)
        {
            OnExit?.Invoke(this, EventArgs.Empty);
        }
    }
}
