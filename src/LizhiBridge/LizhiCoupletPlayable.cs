/*
 * Timeline clip behaviour that types a string into a Text one character at a time. The Text is
 * resolved from the graph's exposed references when the graph starts. Each time the clip begins
 * playing, the text, timer and index are reset. ProcessFrame then appends the next character
 * whenever at least 0.2 seconds of frame time have built up.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace RENNOTIA.Town.LizhiBridge
{
    public class LizhiCoupletPlayable : UnityEngine.Timeline.BasicPlayableBehaviour
    {
        public ExposedReference<Text> Couplet;
        private Text _couplet;
        [Multiline(3)] public string TextString;

        private IEnumerator ShowCoupletCoroutine;
        private int _index;
        float _time;
        float delaySeconds = 0.2f;

        public override void OnGraphStart(Playable playable)
        {
            _couplet = Couplet.Resolve(playable.GetGraph().GetResolver());
        }

        public override void OnGraphStop(Playable playable)
        {
        }

        public override void PrepareFrame(Playable playable, FrameData info)
        {
        }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            if (!string.IsNullOrEmpty(TextString) && _index < TextString.Length)
            {
                _time += info.deltaTime;
                // The timer is reset to zero instead of reduced by the delay, and at most one
                // character is added per frame. Each character therefore takes at least 0.2 s, so
                // a 10-character string needs at least 2 seconds of clip time.
                if (_time >= delaySeconds)
                {
                    _couplet.text += TextString[_index];
                    _time = 0;
                    _index++;
                }
            }
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            _couplet.text = string.Empty;
            _time = 0;
            _index = 0;
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
        }
    }
}
