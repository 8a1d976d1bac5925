/*
 * Timeline behaviour showing one subtitle. OnGraphStart resolves the exposed Text through the
 * graph's resolver, OnBehaviourPlay activates that Text and sets it to TextString, and
 * OnBehaviourPause hides it again, which Timeline also calls when the clip ends.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;


namespace RENNOTIA.Town.WaterSquare
{
    public class WaterSquarePlayable : BasicPlayableBehaviour
    {
        public ExposedReference<Text> Text;

        private Text _text;
        
        /// <summary>
        /// Multiline(3) gives a three-line text box in the Inspector.
        /// </summary>
        [Multiline(3)] public string TextString;

        public override void OnGraphStart(Playable playable)
        {
            // OnBehaviourPlay uses the Text resolved here.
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
