// Stand-in for Unity's Timeline assets: timelines are engine assets and no graph is built, so a TimelineAsset only
// has a duration and a BasicPlayableBehaviour clip's calls are there for code (and tests) to call.
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        /// <summary>Seconds; 0 for a blank timeline (it ends on the first frame).</summary>
        public double fixedDuration { get; set; }
        public override double duration { get { return fixedDuration; } }
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) { return Playable.Create(graph); }
    }

    /// <summary>The 2017.1 clip base: an asset that is also its own playable behaviour.</summary>
    public class BasicPlayableBehaviour : ScriptableObject, IPlayableAsset
    {
        public virtual double duration { get { return double.PositiveInfinity; } }
        public virtual Playable CreatePlayable(PlayableGraph graph, GameObject owner) { return Playable.Create(graph); }

        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }
}
