/*
 * Converts a gyroscope quaternion by negating z and w, the same flip GyroCamera2 uses.
 */
using UnityEngine;

namespace RENNOTIA.Town.Common
{
    public static class Utility 
    {
        public static Quaternion GyroToUnity(Quaternion q)
        {
            return new Quaternion(q.x, q.y, -q.z, -q.w);
        }
    }
}
