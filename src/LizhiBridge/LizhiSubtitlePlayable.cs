/*
 * Timeline clip behaviour that shows one subtitle for the span of its clip. The Text is resolved
 * from the graph's exposed references at graph start. When the clip starts playing, the Text is
 * shown with the whole string, and it is hidden again when the clip pauses. The per-frame
 * callbacks are empty, so the text does not change while the clip runs.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace RENNOTIA.Town.LizhiBridge
{
    public class LizhiSubtitlePlayable : UnityEngine.Timeline.BasicPlayableBehaviour
    {
        public ExposedReference<Text> Subtitle;
        private Text _subtitle;
        [Multiline(3)] public string TextString;

        public override void OnGraphStart(Playable playable)
        {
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
