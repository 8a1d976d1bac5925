/*
 * Copies the tracker's local position and rotation onto the follower every frame, so the follower
 * mirrors the tracker within its own parent's space.
 */
using UnityEngine;

namespace RENNOTIA.Town.RhythmGirl
{
    public class TrackerFollower : MonoBehaviour
    {
        public Transform Tracker;
        public Transform Follower;

        private void Awake()
        {

        }

        private void Update()
        {
            Follower.localPosition = Tracker.localPosition;
            Follower.localRotation = Tracker.localRotation;
        }
    }
}
