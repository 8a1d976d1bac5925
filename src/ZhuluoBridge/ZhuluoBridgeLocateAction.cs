/*
 * NodeCanvas action that calls LocateGame on the controller and ends with success at once. The
 * StartEvent that follows comes later from the controller's timed opening sequence, not from this
 * task.
 */
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.ZhuluoBridge
{
    [Category("ZhuluoBridge")]
    public class ZhuluoBridgeLocateAction : ActionTask<ZhuluoBridgeFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.LocateGame();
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
