/*
 * Carries a raised heart's transform, raw points and flyer scale increase.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Town.DanceBeat
{
    public class PointsArgs : EventArgs
    {
        public Transform Sender;
        public float Points;

        public float Magnification;
    }
}
