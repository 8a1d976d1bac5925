/*
 * Turns a target longitude and latitude into a point on the Unity ground plane relative to the
 * device. The direction comes from the flat difference of the coordinates and the length from the
 * native distance query. The first overload reads the device position from the native location
 * JSON.
 */
using Newtonsoft.Json;
using System.Linq;
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    public class GyroTagService : IGyroTagService
    {
        private INativeService _nativeService;

        public GyroTagService(INativeService nativeService)
        {
            _nativeService = nativeService;
        }

        public Vector3 GetUnityPoint(double targetLongitude, double targetLatitude, out float distance)
        {
            string jsonData = _nativeService.GetCurrentLocation();
            NativeLocation nativeLocation = JsonConvert.DeserializeObject<NativeLocation>(jsonData);
            // The coordinates pass through float on the way, keeping about seven significant
            // digits.
            return GetUnityPoint((float)nativeLocation.Longitude, (float)nativeLocation.Latitude, (float)targetLongitude, (float)targetLatitude, out distance);
        }

        public Vector3 GetUnityPoint(double selfLongitude, double selfLatitude, double targetLongitude, double targetLatitude, out float distance)
        {
            Vector2 from = new Vector2((float)selfLongitude, (float)selfLatitude);
            Vector2 to = new Vector2((float)targetLongitude, (float)targetLatitude);
            // When both positions are equal, Unity normalizes the zero vector to zero. The point
            // is then the origin, while distance still reports the native value.
            Vector2 normal = (to - from).normalized;

            double realDistance = _nativeService.GetDistanceBetweenTwoPoint(selfLatitude, selfLongitude, targetLatitude, targetLongitude);
            Vector2 unityPoint = normal * (float)realDistance;
            // Longitude maps to x and latitude to z, with y at 0. A target differing only by
            // greater longitude gives normal (1, 0), so a distance of 85 yields (85, 0, 0).
            Vector3 finalPoint = new Vector3(unityPoint.x, 0.0f, unityPoint.y);
            distance = (float)realDistance;
            return finalPoint;
        }
    }
}
