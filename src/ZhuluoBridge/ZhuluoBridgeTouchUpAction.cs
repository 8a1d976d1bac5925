/*
 * Calls TouchUp once on entry to launch the jump, then polls Judgement every update. Judgement
 * sends SucceedEvent or FailEvent once _dinosaurItem reports a landing result. The task ends
 * itself only when paused.
 */
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.ZhuluoBridge
{
    [Category("ZhuluoBridge")]
    public class ZhuluoBridgeTouchUpAction : ActionTask<ZhuluoBridgeFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.TouchUp();
        }

        protected override void OnUpdate()
        {
            agent.Judgement();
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
