// Working replacement for Simple Waypoint System's PathManager: a path given by its waypoint transforms.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];

        public int GetWaypointCount() { return waypoints == null ? 0 : waypoints.Length; }

        /// <summary>The waypoints' positions, world or local.</summary>
        public Vector3[] GetPathPoints(bool local = false)
        {
            var points = new Vector3[GetWaypointCount()];
            for (int i = 0; i < points.Length; i++) points[i] = local ? waypoints[i].localPosition : waypoints[i].position;
            return points;
        }
    }
}
