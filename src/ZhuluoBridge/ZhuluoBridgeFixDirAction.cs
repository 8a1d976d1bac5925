/*
 * Calls the controller's FixDir when the action starts but does not end then. The action keeps
 * running until it is paused, and OnPause then ends it as a success.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;

using UnityEngine;

namespace RENNOTIA.Town.ZhuluoBridge
{
    [Category ("ZhuluoBridge")]
    public class ZhuluoBridgeFixDirAction : ActionTask<ZhuluoBridgeFSMController> {

		protected override string OnInit()
		{
			return null;
		}

		protected override void OnExecute()
		{
			agent.FixDir();
		}

		protected override void OnUpdate()
		{

		}

		protected override void OnStop()
		{

		}

		protected override void OnPause()
		{
			EndAction(true);
		}
    }
}
