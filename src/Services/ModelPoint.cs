/*
 * Target point extended with a model path and position and Euler-angle offsets.
 */
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    public class ModelPoint : TargetPoint
    {
        public string ModelPath;

        public Vector3 PositionOffset;

        public Vector3 EulerOffset;

    }
}
