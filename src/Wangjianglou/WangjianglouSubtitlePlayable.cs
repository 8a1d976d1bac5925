using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace RENNOTIA.Town.Wangjianglou
{
    /// <summary>
    /// A Timeline behaviour that shows one subtitle line while its clip plays. OnGraphStart
    /// resolves the exposed Text reference, OnBehaviourPlay shows that Text with TextString, and
    /// OnBehaviourPause hides it again.
    /// </summary>
    public class WangjianglouSubtitlePlayable : BasicPlayableBehaviour
    {
        public ExposedReference<Text> Subtitle;
		private Text _subtitle;

        [Multiline(3)]
        public string TextString;

        public override void OnGraphStart(Playable playable)
        {
            // This must run before OnBehaviourPlay or OnBehaviourPause, because both of them use
            // _subtitle.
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
