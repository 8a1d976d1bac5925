/*
 * Plays the timeline and keeps the action running while OnUpdate polls the director each frame.
 * The action ends when the director reports Paused; PlayState has no separate stopped value, so a
 * finished timeline also ends it.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;

using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;

namespace RENNOTIA.Town.Wangjianglou
{
    [Category ("Wangjianglou")]
    public class WangjianglouStartAction : ActionTask<WangjianglouFSMController> {

        protected override string OnInit()
		{
			return null;
		}

		protected override void OnExecute()
		{
            
            agent.PlayableDirector.Play();
        }

		protected override void OnUpdate()
		{
            if(agent.PlayableDirector.state == PlayState.Paused)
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
    }
}
