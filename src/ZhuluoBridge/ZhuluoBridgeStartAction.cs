/*
 * NodeCanvas action that calls PrepareNewGame on the controller to reset boxes, score and input
 * for a round. It then ends with success immediately, and play waits for touch events.
 */
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using ParadoxNotion.Design;

namespace RENNOTIA.Town.ZhuluoBridge
{
    [Category("ZhuluoBridge")]
    public class ZhuluoBridgeStartAction : ActionTask<ZhuluoBridgeFSMController>
    {
        protected override string OnInit()
        {
            return null;
        }

        protected override void OnExecute()
        {
            agent.PrepareNewGame();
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
