/*
 * Moves this object's world position in a straight line to a destination over about one second, in
 * equal per-frame steps sized from the frame time when the move starts. StartMoving sets up the
 * steps, Update spends them, and StopMoving only pauses.
 */
using UnityEngine;

namespace RENNOTIA.Town.Common
{
    public class ConstantMover : MonoBehaviour
    {
        // 运动时间
        private float _executeTime = 1f;
        // 允许运动标识
        private bool _isMovingAvailable = false;

        // 目标位置
        private Vector3 _destination;
        // 每次移动的距离
        private float _everyDistance;
        // 方向
        private Vector3 _direction;

        // 计数
        private int _count;

        public void StartMoving(Vector3 destination)
        {
            _isMovingAvailable = true;

            // 赋值
            _destination = destination;

            // 方向
            _direction = (_destination - transform.position).normalized;

            // 计算次数
            _count = Mathf.CeilToInt(_executeTime / Time.deltaTime);

            // 计算每次移动距离
            _everyDistance = Vector3.Distance(_destination, transform.position) / _count;
        }

        private void Update()
        {
            if (_isMovingAvailable && _count > 0)
            {
                // The last step snaps to the destination, so rounding in the step size leaves no
                // gap.
                if(_count == 1)
                {
                    transform.position = _destination;
                }
                else
                {
                    transform.position += _direction * _everyDistance;
                }

                _count -= 1;
            }
        }

        public void StopMoving()
        {
            _isMovingAvailable = false;
        }

    }
}
