/*
 * Shows one subtitle line while a Timeline clip plays. The exposed Text reference is resolved once
 * when the graph starts. Each play of the behaviour activates that Text's object and writes
 * TextString into it, and each pause hides the object again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace RENNOTIA.Town.LizhiBridge
{
    public class ZhuluoSubtitlePlayable : BasicPlayableBehaviour
    {
        public ExposedReference<Text> Subtitle;

        [Multiline(3)]
        public string TextString;

        private Text _subtitle;

        public override void OnGraphStart(Playable playable)
        {
            // The reference is resolved through the graph's resolver at graph start, so _subtitle
            // is set before OnBehaviourPlay uses it.
            _subtitle = Subtitle.Resolve(playable.GetGraph().GetResolver());
        }

        public override void OnGraphStop(Playable playable)
        {
        }

        public override void PrepareFrame(Playable playable, FrameData info)
        {
        }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            _subtitle.gameObject.SetActive(true);
            _subtitle.text = TextString;
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            _subtitle.gameObject.SetActive(false);
        }
    }
}
