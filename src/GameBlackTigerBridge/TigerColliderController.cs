/*
 * Reports the tiger's trigger contacts: entering a collider whose GameObject is named exactly
 * CheckPointGate raises OnCheckPointGate with that name as sender; other contacts and all exits
 * are only logged.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
    public class TigerColliderController : MonoBehaviour
    {
        public EventHandler OnCheckPointGate;

        private void OnTriggerEnter(Collider other)
        {
            Debug.Log("Enter:" + other.name);
            switch (other.name)
            {
                case "CheckPointGate":
                    if (OnCheckPointGate != null)
                    {
                        OnCheckPointGate(other.name, EventArgs.Empty);
                    }
                    break;
                default:
                    break;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            Debug.Log("Exit:" + other.name);

        }
    }
}
