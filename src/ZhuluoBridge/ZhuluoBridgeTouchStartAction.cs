/*
 * NodeCanvas action that calls TouchStart on the controller to begin charging a jump. It ends with
 * success at once so the FSM can move on to the holding state.
 */
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.ZhuluoBridge
{
    [Category("ZhuluoBridge")]
    public class ZhuluoBridgeTouchStartAction : ActionTask<ZhuluoBridgeFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.TouchStart();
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
