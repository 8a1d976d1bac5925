/*
 * Shows a UI text while its timeline clip is active. When the graph starts, the Text reference is
 * resolved through the graph's resolver. When the clip begins playing, the text object is switched
 * on and given TextString. When the clip pauses, the object is switched off again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace RENNOTIA.Town.QuavezaHouse
{
    public class QuavezaCustomPlayable : BasicPlayableBehaviour
    {
        public ExposedReference<Text> Text;
        private Text _text;
        [Multiline(3)]
        public string TextString;

        public override void OnGraphStart(Playable playable)
        {
            // Resolved once per graph run, so the play and pause handlers reuse this same
            // component.
            _text = Text.Resolve(playable.GetGraph().GetResolver());
        }

        public override void OnGraphStop(Playable playable)
        {
            Debug.Log("stop");
        }

        public override void PrepareFrame(Playable playable, FrameData info)
        {
        }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            _text.gameObject.SetActive(true);
            _text.text = TextString;
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            Debug.Log("pause");
            if (_text != null)
            {
                _text.gameObject.SetActive(false);
            }
        }
    }
}
