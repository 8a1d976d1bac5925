// Stand-in entry for what the AR camera sees, used by the host (`see NAME` / `lose NAME`) and by tests: the camera
// finds or loses the live image target of that name, and the target's handlers hear of it.
using System.Linq;

namespace Vuforia
{
    public static class VuforiaStandIn
    {
        /// <summary>The camera finds the target (TRACKED); false when there is no such live target or the tracker is stopped.</summary>
        public static bool See(string targetName)
        {
            var target = Find(targetName);
            var tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            if (target == null || tracker == null || !tracker.IsActive) return false;
            target.Track();
            return true;
        }

        /// <summary>The camera loses the target (NOT_FOUND, if it was found); false when there is no such live target.</summary>
        public static bool Lose(string targetName)
        {
            var target = Find(targetName);
            if (target == null) return false;
            target.Lose();
            return true;
        }

        private static TrackableBehaviour Find(string targetName)
        {
            return TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().FirstOrDefault(b => b.TrackableName == targetName);
        }
    }
}
