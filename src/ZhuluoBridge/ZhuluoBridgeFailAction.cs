/*
 * Calls the controller's OnFail when the action starts, then ends successfully at once so the
 * state machine can move on.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;

namespace RENNOTIA.Town.ZhuluoBridge
{
    [Category ("ZhuluoBridge")]
    public class ZhuluoBridgeFailAction : ActionTask<ZhuluoBridgeFSMController> {


		protected override string OnInit()
		{
			return null;
		}

		protected override void OnExecute()
		{
            agent.OnFail();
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
