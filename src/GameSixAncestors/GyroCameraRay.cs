/*
 * Casts a ray from the attached camera through a screen point and returns the transform first hit
 * within 1000 units on the one given layer, or null.
 */
using UnityEngine;

namespace RENNOTIA.Town.GameSixAncestors
{
    public class GyroCameraRay : MonoBehaviour
    {
        private Camera _camera;

        void Start()
        {
            _camera = GetComponent<Camera>();
        }

        public Transform ShootRay(int layer, Vector2 mousePosition)
        {
            Ray ray = _camera.ScreenPointToRay(mousePosition);
            RaycastHit hitInfo;
            // 1 << layer turns a layer index into a one-layer mask, e.g. layer 8 gives 256.
            bool isHit = Physics.Raycast(ray, out hitInfo, 1000, 1 << layer);
            if (isHit)
            {
                if (hitInfo.transform)
                {
                   return hitInfo.transform;
                }
            }
            return null;
        }
    }
}
