// Stand-in for the Dynamic Water System asset's water surface: no simulation; it records the splashes asked of it.
using UnityEngine;

namespace LostPolygon.DynamicWaterSystem
{
    public class DynamicWater : MonoBehaviour
    {
        public struct Splash
        {
            public Vector3 from, to;
            public float radius, force;
        }

        public int SplashCount { get; private set; }
        public Splash LastSplash { get; private set; }

        public void CreateSplash(Vector3 from, Vector3 to, float radius, float force)
        {
            SplashCount++;
            LastSplash = new Splash { from = from, to = to, radius = radius, force = force };
        }
    }
}
