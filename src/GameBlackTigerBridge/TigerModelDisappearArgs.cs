/*
 * Carries the tiger's world position at the moment its shrink finished.
 */
using UnityEngine;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
    public class TigerModelDisappearArgs : System.EventArgs
    {
        public Vector3 EndPosition;
    }
}
