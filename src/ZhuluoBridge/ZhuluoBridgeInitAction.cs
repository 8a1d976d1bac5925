/*
 * NodeCanvas action task for the ZhuluoBridge state machine. When its state runs, it calls
 * EnterLocate on the controller agent and ends with success straight away so the next transition
 * can fire.
 */
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.ZhuluoBridge
{
    [Category("ZhuluoBridge")]
    public class ZhuluoBridgeInitAction : ActionTask<ZhuluoBridgeFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.EnterLocate();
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
