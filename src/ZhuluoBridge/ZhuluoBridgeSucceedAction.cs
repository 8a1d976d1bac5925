/*
 * Runs after a successful landing: it calls NextBox, then AddScore, on the controller and ends
 * with success. NextBox sends NextEvent to the FSM before the score display is updated.
 */
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.ZhuluoBridge
{
    [Category("ZhuluoBridge")]
    public class ZhuluoBridgeSucceedAction : ActionTask<ZhuluoBridgeFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.NextBox();
            agent.AddScore();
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
