/*
 * Shows a subtitle while its timeline clip is active. OnGraphStart resolves the exposed Text
 * through the graph's resolver, each clip play shows that Text and writes TextString into it, and
 * a pause hides it. OnBehaviourPlay relies on the Text resolved in OnGraphStart.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace RENNOTIA.Town.BravirenHouse
{
    public class BravirenSubtitlePlayable : BasicPlayableBehaviour
    {
        public ExposedReference<Text> Subtitle;
        private Text _subtitle;

        [Multiline] public string TextString;

        public override void OnGraphStart(Playable playable)
        {
            Debug.Log("--------StartPlayable");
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
            Debug.Log("--------StartPlayable: "+_subtitle.text);
            _subtitle.gameObject.SetActive(true);
            _subtitle.text = TextString;
            }

        /// <summary>
        /// Also runs when the clip ends or the graph stops; the null check covers a call before the
        /// Text has been resolved.
        /// </summary>
        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            Debug.Log("--------StartPlayable: " + (_subtitle != null ? _subtitle.text : null) + "---pause");
            if (_subtitle!=null)
            {
                _subtitle.gameObject.SetActive(false);
            }
        }
    }
}
