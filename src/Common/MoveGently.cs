/*
 * Glides a given transform's localPosition to a destination over about one second in equal
 * per-frame steps, then keeps pinning it there until StopMoving. Calling StartMoving again
 * mid-move recomputes the step from the current position.
 */
using UnityEngine;

namespace RENNOTIA.Town.Common
{
    public class MoveGently : MonoBehaviour
    {
        public Vector3 destinationPosition = Vector3.zero;
        private Vector3 everyMoved = Vector3.zero;
        private int count;
        private bool moveAvailable;
        private Transform movedTsfm;

        private void Start()
        {

        }

        /// <summary>
        /// targetTsfm supplies the start position and is the transform whose localPosition moves.
        /// </summary>
        public void StartMoving(Transform targetTsfm, Vector3 dest)
        {
            movedTsfm = targetTsfm;
            destinationPosition = dest;
            everyMoved = ComputeEveryMoved(targetTsfm, ref count);
            moveAvailable = true;
        }

        public void StopMoving()
        {
            count = 0;
            everyMoved = Vector3.zero;
            moveAvailable = false;
        }


        private void Update()
        {
            if (moveAvailable)
            {
                if (count > 0)
                {
                    // The position is rebuilt backward from the destination instead of being added
                    // to. With 60 steps, the first frame lands at destination minus 60 steps,
                    // which is the start point, and each later frame lands one step closer.
                    Vector3 targetPosition = destinationPosition - count * everyMoved;

                    movedTsfm.localPosition = targetPosition;
                    count -= 1;
                }
                else
                {
                    movedTsfm.localPosition = destinationPosition;
                }
            }
        }

        private Vector3 ComputeEveryMoved(Transform targetTsfm, ref int count)
        {
            //需要1秒达到
            float everyTime = 1f;

            // This is floored, so at 60 fps (deltaTime about 0.0167) it gives about 60 steps.
            count = Mathf.FloorToInt(everyTime / Time.deltaTime);

            float everyDis = Vector3.Distance(targetTsfm.localPosition, destinationPosition) / count;

            Vector3 schemaOfChange = (destinationPosition - targetTsfm.localPosition).normalized;
            Vector3 everyMoved = schemaOfChange * everyDis;
            return everyMoved;
        }
    }
}
