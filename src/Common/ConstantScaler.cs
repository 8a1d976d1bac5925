/*
 * Scales this object uniformly toward a size derived from its distance to a camera, reaching it
 * over about one second in equal per-frame steps. StartScaling works out the target and the step
 * from the current localScale.x. Update applies the steps and snaps to the target on the last one.
 */
using UnityEngine;

namespace RENNOTIA.Town.Common
{
    public class ConstantScaler : MonoBehaviour
    {
        // 允许缩放标识
        private bool _isScalingAvailable = false;

        // 执行时间
        private float _executeTime = 1f;
        // 目标scale
        private float _targetScale;
        // 计数
        private int _count;
        // 每次缩放量
        private float _everyScaleValue;
        private Vector3 _everyScale;

        // 最大值因子
        private float _maxFactor = 0.5f;
        // 最小值因子
        private float _minFactor = 0.1f;
        // 最小距离
        private float _minDistance = 0.8f;
        // 最大距离
        private float _maxDistance = 250f;

        public void StartScaling(Vector3 position, Transform cameraTsfm, float maxDistance)
        {
            _isScalingAvailable = true;
            // 最大距离
            _maxDistance = maxDistance;

            // 计算距离
            float distance = Vector3.Distance(position, cameraTsfm.position);
            // 计算变化率
            float schemaOfChange = -(_maxFactor - _minFactor) / (_maxDistance - _minDistance);

            // 换算
            float factor = distance / _minDistance;
            // The inner term falls linearly from 0.5 at _minDistance to 0.1 at maxDistance and is
            // then multiplied by distance/0.8. With maxDistance 250, distance 0.8 gives 0.5,
            // distance 100 gives about 125 × 0.341 ≈ 42.6, and distance 250 gives 312.5 × 0.1 =
            // 31.25.
            _targetScale = factor * (_maxFactor + ((distance - _minDistance) * schemaOfChange));

            // 计算次数
            _count = Mathf.CeilToInt(_executeTime / Time.deltaTime);

            //一共需要变化的scale量
            _everyScaleValue = (_targetScale - transform.localScale.x) / _count;
            _everyScale.Set(_everyScaleValue, _everyScaleValue, _everyScaleValue);
        }

        private void Update()
        {
            if (_isScalingAvailable && _count > 0)
            {
                if(_count == 1)
                {
                    transform.localScale = new Vector3(_targetScale, _targetScale, _targetScale);
                }
                else
                {
                    transform.localScale = transform.localScale + _everyScale;
                }

                _count -= 1;
            }
        }

        public void StopScaling()
        {
            _isScalingAvailable = false;
        }
    }
}
