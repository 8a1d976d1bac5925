/*
 * Records whether the boat entered a collider tagged Obstacle and the Index of the ObstacleItem
 * above it; IsHit can be cleared from outside, while the index keeps the last hit until the next
 * hit replaces it.
 */
using UnityEngine;

namespace RENNOTIA.Town.GameCalabash
{
    public class BoatControl : MonoBehaviour
    {
        private int _hitObstacleIndex;
        private bool _isHit;
        public int HitObstacleIndex
        {
            get
            {
                return _hitObstacleIndex;
            }

        }
        public bool IsHit
        {
            get
            {
                return _isHit;
            }

            set
            {
                _isHit = value;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "Obstacle")
            {
                _isHit = true;
                // GetComponentInParent also searches the collider's own GameObject first.
                _hitObstacleIndex = other.gameObject.GetComponentInParent<ObstacleItem>().Index;
            }
        }
    }
}
