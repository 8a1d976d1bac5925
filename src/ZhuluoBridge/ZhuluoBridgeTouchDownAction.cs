/*
 * Does nothing on entry but calls TouchDown on the controller every update, so the jump charge
 * grows each frame while this state is active. It ends with success only when paused.
 */
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.ZhuluoBridge
{
    [Category("ZhuluoBridge")]
    public class ZhuluoBridgeTouchDownAction : ActionTask<ZhuluoBridgeFSMController>
    {

        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
        }

        protected override void OnUpdate()
        {
            agent.TouchDown();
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
