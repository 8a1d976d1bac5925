/*
 * Holds the animator trigger names that the tiger code passes to TigerAnimator.PlayAnimation.
 */
using UnityEngine;

namespace RENNOTIA.Town.GameBlackTigerBridge
{
    public class AnimationDefine
    {
        public const string Yell = "Yell";
        public const string Idle = "Idle";
        public const string JumpUp = "JumpUp";
        public const string Walk = "Walk";
        public const string Run = "Run";
    }
}
