/*
 * Runs one playthrough of the timeline. On entry it clears every couplet Text and plays the
 * PlayableDirector. The action keeps running until the director reports Paused, then ends with
 * success.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace RENNOTIA.Town.LizhiBridge
{
    [Category("LizhiBridge")]
    public class LizhiBridgeStartAction : ActionTask<LizhiBridgeFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            PrepareNewGame(agent.CoupleTexts);
            agent.PlayableDirector.Play();
        }

        protected override void OnUpdate()
        {
            // Polled every update. Ending on the Paused state means a director paused partway
            // through the timeline also ends the action.
            if (agent.PlayableDirector.state == PlayState.Paused)
            {
                EndAction(true);
            }
        }

        protected override void OnStop()
        {
        }

        protected override void OnPause()
        {
        }

        /// <summary>
        /// Empties the texts so couplets from an earlier run are gone when the timeline plays
        /// again.
        /// </summary>
        private void PrepareNewGame(List<Text> texts)
        {
            for (int i = 0; i < texts.Count; i++)
            {
                texts[i].text = string.Empty;
            }
        }
    }
}
