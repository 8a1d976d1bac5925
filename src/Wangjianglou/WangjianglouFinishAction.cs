/*
 * Raises the controller's GameEnded through RaiseFinishedEvent and ends successfully within the
 * same OnExecute call, so its state completes at once.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;

using UnityEngine;
using UnityEngine.Playables;

namespace RENNOTIA.Town.Wangjianglou
{
    [Category ("Wangjianglou")]
    public class WangjianglouFinishAction : ActionTask<WangjianglouFSMController> {

		protected override string OnInit()
		{
			return null;
		}

		protected override void OnExecute()
		{
			agent.RaiseFinishedEvent();
			EndAction(true);
		}

		protected override void OnUpdate()
		{

		}

		protected override void OnStop()
		{

		}

		protected override void OnPause()
		{

		}
    }
}
