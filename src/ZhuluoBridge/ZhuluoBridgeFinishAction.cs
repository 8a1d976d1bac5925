/*
 * Calls RaiseFinishedEvent and then FinishGame on the controller, in that order, and ends
 * successfully within the same call.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;

namespace RENNOTIA.Town.ZhuluoBridge
{
    [Category ("ZhuluoBridge")]
    public class ZhuluoBridgeFinishAction : ActionTask<ZhuluoBridgeFSMController> {

		protected override string OnInit()
		{
			return null;
		}

		protected override void OnExecute()
		{
			agent.RaiseFinishedEvent();
            agent.FinishGame();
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
