/*
 * Payload that GameService serializes for user events; it only fills in the target id and name.
 */
using UnityEngine;

namespace RENNOTIA.Town.Services
{
    public class UserEventData
    {
        public int dataSourceId;
        public string dataSourceName = string.Empty;

        public int dataTargetId;
        public string dataTargetName = string.Empty;
    }
}
